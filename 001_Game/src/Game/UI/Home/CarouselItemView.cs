/*
 * A single carousel cell. Init stores the identifier and passes it to the content, rebinds the
 * enter button, and tags the animable component and every child ButtonId with the item id. It then
 * scales the cell. The carousel calls CustomUpdate every frame, which rescales the cell by its
 * horizontal distance from the center anchor and passes that distance to the content. The scroll
 * sets Index, and HomeCarouselScroll uses it to pick the identifier.
 */
using System;
using Assets.Scripts.Game.UI.Screens.MainScreen.map;
using Garvotor.UI;
using Game.PlayerData;
using Game.TaskTriggers;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Home
{
    public class CarouselItemView : MonoBehaviour, ICellIndexable
    {
        public BaseAnimableComponent     Animable;
        public Button                    EnterButton;
        public CarouselItemContent       itemContent;
        float                            _itemMinRatio;
        Transform                        _centerAnchor;
        public CarouselItemIdentifier Identifier { get; private set; }
        public int Index { get; private set; }

        public void Init(CarouselItemIdentifier itemIdentifier, Transform centerAnchor, float islandMinRatio, Action onItemClicked)
        {
	        Identifier = itemIdentifier;
	        itemContent.Init(itemIdentifier);
	        _centerAnchor = centerAnchor;
	        _itemMinRatio = islandMinRatio;
	        AddButtonListener(onItemClicked);
	        RegisterAnimable();
	        UpdateItemButtonId();
	        RegisterAnimable();
	        SetScale();
        }

        void RegisterAnimable()
        {
	        // Unregistering before the Id changes keeps the component from staying registered
	        // under an earlier id when the cell is initialized again.
	        Animable.UnregisterComponent();
	        Animable.Id = Identifier.Id;
	        Animable.RegisterComponent();
        }

        void AddButtonListener(Action onItemClicked)
        {
	        // Clearing first means a reinitialized cell calls only the newest click callback.
	        EnterButton.onClick.RemoveAllListeners();
	        EnterButton.onClick.AddListener(() =>
	        {
		        onItemClicked();
	        });
        }

        void UpdateItemButtonId()
        {
	        // The true argument includes inactive children, so hidden buttons get the id too.
	        ButtonId[] buttonIds = transform.GetComponentsInChildren<ButtonId>(true);
	        foreach (ButtonId id in buttonIds)
	        {
		        id.Id = Identifier.Id;
	        }
        }

        public void SetScrollCellIndex(int index)
        {
	        Index = index;
        }

        public void CustomUpdate()
        {
	        SetScale();
	        itemContent.CustomUpdate(DistanceFromCenter());
        }

        void SetScale()
        {
	        // Scale shrinks linearly with distance but never goes below _itemMinRatio. With 0.7:
	        // the factor is 0.002/0.7 ≈ 0.00286, so a distance of 50 gives scale ≈ 0.857, and any
	        // distance from 105 up is capped at 0.3, giving 0.7.
	        transform.localScale = Vector3.one - Vector3.one * Math.Min(1 - _itemMinRatio, DistanceFromCenter() * (0.002f / _itemMinRatio));
        }

        public float DistanceFromCenter()
        {
	        // Only the world x difference counts; vertical offset is ignored.
	        return Math.Abs(transform.position.x - _centerAnchor.position.x);
        }

        public void Pressed()
        {
	        itemContent.Pressed();
        }

        public bool CanShowPlayButton()
        {
	        return itemContent.CanShowPlayButton();
        }
    }
}
