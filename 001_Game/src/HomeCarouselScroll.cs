/*
 * Drives the home carousel on top of a looping horizontal scroll rect. Init stores the ordered
 * identifiers, sets up a prefab pool keyed by item type, and fills the cells starting at the
 * center item. Each frame, Update makes the item nearest the center anchor current. When the user
 * is not dragging and the scroll is slow, it moves the content toward centering that item. It also
 * rescales every live item and fades the play button by distance. Scripted scrolls set the
 * dragging flag so this auto-centering holds off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Utils.Assets;
using Game.Facades;
using Game.UI.Home;

public class HomeCarouselScroll : MonoBehaviour, ILoopScrollContainer
{
    static readonly string HypercubeItem = "HypercubeItem";
    static readonly string HypercubeIslandId = "hypercube";

    public  Transform                CenterAnchor;
    public  LoopHorizontalScrollRect LoopScroll;
    public  float                    CarouselSpeed=200;
    public  float                    IslandMinRatio = .7f;

    public  CanvasGroup              PlayButtonCanvasGroup;
    public  float                    PlayDisapperDistance = 90;
    public  Button                   PlayButton;

    List<CarouselItemIdentifier>     _itemIdentifiers;
    List<CarouselItemView>           _items;
    CarouselItemIdentifier           _currentItemIdentifier;
    bool                             _dragging;
    bool                             _initialized;
    bool                             _scrollItemsCreated;
    Vector3                          _scrollStartPosition;
    
    void Start()
    {
        _scrollStartPosition = LoopScroll.transform.position;
        LoopScroll.inertia = true;
        LoopScroll.decelerationRate = 0.01f;
        // The scroll stays 3000 units below its start until Update first finds the current item
        // centered, so that first centering happens off screen.
        LoopScroll.transform.position = _scrollStartPosition + Vector3.down * 3000;
    }

    public void Init(List<CarouselItemIdentifier> islands, CarouselItemIdentifier centerItem)
    {
        _itemIdentifiers = islands;
        _scrollItemsCreated = false;
        SetupLoopScroll();
        InstantiateItems(centerItem);
        SetCurrentIsland(centerItem);
    }

    void SetupLoopScroll()
    {
        _items = new List<CarouselItemView>();
        string islandItemPrefabPath = "Prefabs/Screens/Home/" + "IslandItem";
        string hypercubeItemPrefabPath = "Prefabs/Screens/Home/" + HypercubeItem;
        // The keys must match the names GetTypeForItem returns.
        LoopScroll.InitializePrefabsPool(this, new Dictionary<string, string> {{"IslandItem", islandItemPrefabPath}, {HypercubeItem, hypercubeItemPrefabPath}});
        LoopScroll.OnItemCreated  = OnItemCreated;
        LoopScroll.OnItemReturned = OnItemReturned;
        LoopScroll.OnEndDrag(OnEndDrag);
        LoopScroll.OnBeginDrag(BeginDrag);
    }

    void BeginDrag()
    {
        _dragging = true;
    }

    void OnEndDrag()
    {
        _dragging = false;
    }

    void SetNearestindex()
    {
        if (_initialized)
        {
            // On an exact tie the later item in _items wins, because curMin is kept only when it
            // is strictly closer.
            CarouselItemView nearestItem = _items.Aggregate((curMin, i) => curMin.DistanceFromCenter() < i.DistanceFromCenter() ? curMin : i);
            SetCurrentIsland(nearestItem.Identifier);
        }
    }

    void SetCurrentIsland(CarouselItemIdentifier id)
    {
        _currentItemIdentifier = id;
    }

    void InstantiateItems(CarouselItemIdentifier identifier)
    {
        LoopScroll.ClearCells();
        LoopScroll.totalCount  = _itemIdentifiers.Count;
        // The index of the center item in _itemIdentifiers; it is -1 when the id is absent, and is
        // passed to RefillCells as is.
        var elementToShow      = _itemIdentifiers.FindIndex(i => i.Id.Equals(identifier.Id));
        LoopScroll.RefillCells(elementToShow);
        _scrollItemsCreated = true;
    }

    void OnItemCreated(GameObject itemGO)
    {
        var item         = itemGO.GetComponent<CarouselItemView>();
        // The cell's Index selects its identifier, so _itemIdentifiers must keep the same order
        // used for totalCount.
        var itemId       = _itemIdentifiers[item.Index];
        _items.Add(item);
        item.Init(itemId, CenterAnchor, IslandMinRatio, () =>
        {
            // Clicking the current item activates it. Clicking any other item only makes it
            // current, and not at all while the scroll is disabled.
            if (itemId.Id.Equals(_currentItemIdentifier.Id))
            {
                item.Pressed();
            }
            else
            {
                if (!LoopScroll.enabled)
                {
                    return;
                }
                SetCurrentIsland(itemId);
            }
        });
    }

    void OnItemReturned(GameObject itemGO)
    {
        var item = itemGO.GetComponent<CarouselItemView>();
        // Keeps _items limited to live cells, so Update and the nearest-item search skip cells the
        // scroll has returned.
        _items.Remove(item);
    }

    public string GetTypeForItem(int itemIdx)
    {
        CarouselItemIdentifier itemIdentifier = _itemIdentifiers[itemIdx];
        // Any type other than "island" maps to the hypercube prefab.
        return itemIdentifier.Type.Equals("island") ? "IslandItem" : HypercubeItem;
    }

    void Update()
    {
        SetNearestindex();
        // Identifiers are compared by reference, so the current identifier must be an object from
        // _itemIdentifiers.
        var currentItem = _items.FirstOrDefault(i => i.Identifier == _currentItemIdentifier);
        if (currentItem == null || !_scrollItemsCreated)
        {
            return;
        }

        // The first time the current item is centered, the scroll is moved back to its start
        // position.
        if (!_initialized && ItemCentered(currentItem))
        {
            _initialized = true;
            LoopScroll.transform.position = _scrollStartPosition;
        }
        // Once centered and not dragging, the frame ends early, so scaling and the play button are
        // not updated.
        if (!_dragging && ItemCentered(currentItem))
        {
            return;
        }

        if (!_dragging)
        {
            // Centering starts only after inertia slows the horizontal velocity below 200. The
            // step is limited to the remaining distance, so it never overshoots. With
            // CarouselSpeed 200 at 60 fps, the step is about 3.3 units per frame.
            if (Mathf.Abs(LoopScroll.velocity.x) < 200)
            {
                float distanceToCenter = currentItem.transform.position.x - CenterAnchor.position.x;
                float moveDistance     = Math.Min(Math.Abs(distanceToCenter), Time.deltaTime * CarouselSpeed);
                if (distanceToCenter > 0)
                {
                    LoopScroll.content.position = LoopScroll.content.position + Vector3.left * moveDistance;
                }
                else if (distanceToCenter < 0)
                {
                    LoopScroll.content.position = LoopScroll.content.position + Vector3.right * moveDistance;
                }
            }
        }

        _items.ForEach(i => i.CustomUpdate());
        SetPlayButtonAlpha(currentItem);
    }

    void SetPlayButtonAlpha(CarouselItemView item)
    {
        // Listeners are rebuilt every frame so the button always presses the item that is current
        // now.
        PlayButton.onClick.RemoveAllListeners();
        if (item.CanShowPlayButton())
        {
            float distanceToCenter      = Math.Abs(item.transform.position.x - CenterAnchor.position.x);
            // Alpha falls linearly with distance. With PlayDisapperDistance 90, an item 45 units
            // off center gives 0.5, and 0 at 90 units.
            PlayButtonCanvasGroup.alpha = 1 - (1 * distanceToCenter / PlayDisapperDistance);
            PlayButtonCanvasGroup.interactable = true;
            PlayButton.onClick.AddListener(item.Pressed);
        }
        else
        {
            PlayButtonCanvasGroup.interactable = false;
            PlayButtonCanvasGroup.alpha = 0;
        }
    }


    bool ItemCentered(CarouselItemView item)
    {
        // An item counts as centered within 0.005 world units on x.
        return Mathf.Abs(item.transform.position.x - CenterAnchor.position.x) <= 0.005;
    }

    public void SetEnabled(bool enable)
    {
        LoopScroll.enabled = enable;
    }

    public void ScrollToIsland(string islandId, Action onComplete)
    {
        var islandIndex = _itemIdentifiers.FindIndex(i => i.Id.Equals(islandId));
        if (islandIndex >= 0)
        {
            // Ids that are not found are ignored, and onComplete is not called for them.
            ScrollTo(islandIndex, 1600f, onComplete);
        }
    }

    public void ScrollTo(int islandIndex, float speed, Action onCopmplete)
    {
        // _dragging stays true until ScrollToCell reports completion, which keeps Update from
        // auto-centering during the scripted move.
        _dragging = true;
        LoopScroll.ScrollToCell(islandIndex, speed, () =>
        {
            _dragging = false;
            onCopmplete();
        });
    
    }
}
