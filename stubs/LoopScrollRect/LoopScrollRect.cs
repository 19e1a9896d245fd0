// Stand-in for the game's LoopScrollRect fork (qiankanglai/LoopScrollRect, modified; not in the source): a ScrollRect over totalCount items that keeps cells only for the items in view, instantiated from each cell type's prefab path under content and pooled when they leave the view or the list is cleared; its normalizedPosition runs from the first item (0) to the end (1) along the list (SDK stand-in, see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : ScrollRect
    {
        private struct Cell
        {
            public string Type;
            public GameObject GameObject;
        }

        public int totalCount;
        public Action<GameObject> OnItemCreated;
        public Action<GameObject> OnItemReturned;

        // Runtime state, not serialized: each instance of a view keeps its own.
        [NonSerialized] private ILoopScrollContainer container;
        [NonSerialized] private readonly Dictionary<string, string> prefabPaths = new Dictionary<string, string>();
        [NonSerialized] private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        [NonSerialized] private readonly Dictionary<string, Stack<GameObject>> pool = new Dictionary<string, Stack<GameObject>>();
        [NonSerialized] private readonly Dictionary<int, Cell> cells = new Dictionary<int, Cell>();
        [NonSerialized] private readonly List<float> starts = new List<float>();
        private Action onBeginDrag;
        private Action onEndDrag;
        private bool dragging;
        private Coroutine scrolling;

        protected abstract int Axis { get; }

        private float Spacing
        {
            get
            {
                var layout = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
                return layout != null ? layout.spacing : 0f;
            }
        }

        private float Length
        {
            get { return starts.Count > 1 ? starts[starts.Count - 1] - Spacing : 0f; }
        }

        public new Vector2 normalizedPosition
        {
            get
            {
                var position = base.normalizedPosition;
                float hidden = Length - ViewLength();
                if (starts.Count < 2) position[Axis] = 0f;
                else if (hidden <= 0f) position[Axis] = ViewStart() > 0f ? 1f : 0f;
                else position[Axis] = Mathf.Clamp01(ViewStart() / hidden);
                return position;
            }
        }

        public void InitializePrefabsPool(ILoopScrollContainer container, Dictionary<string, string> prefabPathByType)
        {
            ReturnAllCells();
            foreach (var pooled in pool.Values.SelectMany(stack => stack))
                if (pooled != null) Destroy(pooled);
            pool.Clear();
            prefabs.Clear();
            prefabPaths.Clear();
            foreach (var entry in prefabPathByType)
                prefabPaths[entry.Key] = entry.Value;
            this.container = container;
        }

        public void OnBeginDrag(Action callback)
        {
            onBeginDrag = callback;
        }

        public void OnEndDrag(Action callback)
        {
            onEndDrag = callback;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            dragging = true;
            onBeginDrag?.Invoke();
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            if (eventData.button != PointerEventData.InputButton.Left) return;
            dragging = false;
            onEndDrag?.Invoke();
        }

        public void ClearCells()
        {
            ReturnAllCells();
            totalCount = 0;
            starts.Clear();
        }

        public void RefillCells(int offset = 0)
        {
            if (!Refill()) return;
            MoveView(starts[Mathf.Clamp(offset, 0, totalCount)] - ViewStart());
            UpdateCells();
        }

        public void RefillCellsFromEnd(int offset = 0)
        {
            if (!Refill()) return;
            float end = Mathf.Max(0f, starts[Mathf.Clamp(totalCount - offset, 0, totalCount)] - Spacing);
            MoveView(Mathf.Max(0f, end - ViewLength()) - ViewStart());
            UpdateCells();
        }

        public void ScrollToCell(int index, float speed, Action onComplete = null)
        {
            if (index < 0 || index >= totalCount)
            {
                Debug.LogWarningFormat("invalid index {0}", index);
                return;
            }
            if (speed <= 0)
            {
                Debug.LogWarningFormat("invalid speed {0}", speed);
                return;
            }
            if (scrolling != null) StopCoroutine(scrolling);
            scrolling = StartCoroutine(ScrollToCellCoroutine(index, speed, onComplete));
        }

        private IEnumerator ScrollToCellCoroutine(int index, float speed, Action onComplete)
        {
            while (true)
            {
                yield return null;
                if (index >= totalCount || starts.Count != totalCount + 1)
                {
                    scrolling = null;
                    yield break;
                }
                if (dragging) continue;
                float target = Mathf.Clamp(starts[index], 0f, Mathf.Max(0f, Length - ViewLength()));
                float offset = target - ViewStart();
                if (Mathf.Abs(offset) < 0.1f) break;
                float step = speed * Time.deltaTime;
                MoveView(Mathf.Clamp(offset, -step, step));
                UpdateCells();
            }
            scrolling = null;
            StopMovement();
            UpdatePrevData();
            onComplete?.Invoke();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            UpdateCells();
        }

        private bool Refill()
        {
            StopMovement();
            ReturnAllCells();
            if (container == null || content == null || totalCount <= 0)
            {
                starts.Clear();
                return false;
            }
            Relayout();
            return true;
        }

        private void Relayout()
        {
            float spacing = Spacing, position = 0f;
            starts.Clear();
            for (int i = 0; i < totalCount; i++)
            {
                starts.Add(position);
                position += CellSize(container.GetTypeForItem(i)) + spacing;
            }
            starts.Add(position);
            var size = content.sizeDelta;
            size[Axis] = Length - (content.rect.size[Axis] - size[Axis]);
            content.sizeDelta = size;
            foreach (var index in cells.Keys.ToList())
            {
                if (index < totalCount) Place(cells[index].GameObject.transform, index);
                else ReturnCell(index);
            }
        }

        private void UpdateCells()
        {
            if (container == null || content == null || totalCount <= 0)
            {
                ReturnAllCells();
                return;
            }
            if (starts.Count != totalCount + 1) Relayout();
            float from = ViewStart(), to = from + ViewLength(), spacing = Spacing;
            foreach (var index in cells.Keys.ToList())
                if (starts[index + 1] - spacing <= from || starts[index] >= to) ReturnCell(index);
            for (int i = 0; i < totalCount && starts[i] < to; i++)
                if (starts[i + 1] - spacing > from && !cells.ContainsKey(i)) CreateCell(i);
        }

        private void CreateCell(int index)
        {
            var type = container.GetTypeForItem(index);
            var go = TakeFromPool(type);
            if (go == null) return;
            cells[index] = new Cell { Type = type, GameObject = go };
            Place(go.transform, index);
            foreach (var indexable in go.GetComponents<ICellIndexable>())
                indexable.SetScrollCellIndex(index);
            OnItemCreated?.Invoke(go);
        }

        private GameObject TakeFromPool(string type)
        {
            Stack<GameObject> stack;
            if (pool.TryGetValue(type, out stack))
            {
                while (stack.Count > 0)
                {
                    var pooled = stack.Pop();
                    if (pooled == null) continue;
                    pooled.SetActive(true);
                    return pooled;
                }
            }
            var prefab = Prefab(type);
            return prefab != null ? Instantiate(prefab, content, false) : null;
        }

        private void ReturnCell(int index)
        {
            var cell = cells[index];
            cells.Remove(index);
            if (cell.GameObject == null) return;
            OnItemReturned?.Invoke(cell.GameObject);
            cell.GameObject.SetActive(false);
            Stack<GameObject> stack;
            if (!pool.TryGetValue(cell.Type, out stack)) pool[cell.Type] = stack = new Stack<GameObject>();
            stack.Push(cell.GameObject);
        }

        private void ReturnAllCells()
        {
            foreach (var index in cells.Keys.ToList())
                ReturnCell(index);
        }

        private GameObject Prefab(string type)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(type, out prefab)) return prefab;
            string path;
            if (!prefabPaths.TryGetValue(type, out path))
                Debug.LogErrorFormat("LoopScrollRect: no prefab for cell type '{0}'", type);
            else if ((prefab = Resources.Load<GameObject>(path)) == null)
                Debug.LogErrorFormat("LoopScrollRect: cannot load cell prefab '{0}'", path);
            prefabs[type] = prefab;
            return prefab;
        }

        private float CellSize(string type)
        {
            var prefab = Prefab(type);
            var rect = prefab != null ? prefab.transform as RectTransform : null;
            return Mathf.Max(rect != null ? rect.rect.size[Axis] : 0f, 1f);
        }

        private void Place(Transform cell, int index)
        {
            var rt = cell as RectTransform;
            var r = rt != null ? rt.rect : Rect.zero;
            var c = content.rect;
            var p = cell.localPosition;
            if (Axis == 1)
            {
                p.y = c.yMax - starts[index] - r.yMax;
                p.x = c.center.x - r.center.x;
            }
            else
            {
                p.x = c.xMin + starts[index] - r.xMin;
                p.y = c.center.y - r.center.y;
            }
            cell.localPosition = p;
        }

        private float Distance(Vector3 contentPoint)
        {
            return Axis == 1 ? content.rect.yMax - contentPoint.y : contentPoint.x - content.rect.xMin;
        }

        private float ViewStart()
        {
            var r = viewRect.rect;
            float a = Distance(content.InverseTransformPoint(viewRect.TransformPoint(r.min)));
            float b = Distance(content.InverseTransformPoint(viewRect.TransformPoint(r.max)));
            return Mathf.Min(a, b);
        }

        private float ViewLength()
        {
            return viewRect.rect.size[Axis];
        }

        private void MoveView(float delta)
        {
            var position = content.anchoredPosition;
            position[Axis] += Axis == 1 ? delta : -delta;
            content.anchoredPosition = position;
        }
    }
}
