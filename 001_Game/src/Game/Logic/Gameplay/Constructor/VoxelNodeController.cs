/*
 * A tappable marker on one side of a voxel, standing for the neighbor cell on that side. Setup
 * records the neighbor definition and the owner's tap and hold callbacks, rotates the marker to
 * its side and tints it from the neighbor's color. Taps report the side, and holds are forwarded
 * unchanged. The visible flag set by SetVisible is what the owning voxel reads to tell which sides
 * are free. Show, hide, highlight and reset animate the view and circle with scale tweens.
 */
using System;
using Game.GameData;
using Game.Utils;
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelNodeController : ClickeableGameObject
    {
        private const float SCALE_DURATION = 0.2f;
        private const float CIRCLE_SCALE_DURATION = 0.5f;
        /// <summary>
        /// Set in SetPosition; OnTap reports it to the owner.
        /// </summary>
        public Voxel.Side side;
        private Action<Voxel.Side> onClick;
        private Action onHold;
        private bool visible;
        private const float TWEEN_SCALE_DURATION = 0.7f;
        public GameObject circle;
        public GameObject view;
        private Vector3 _initialScale;
        /// <summary>
        /// Drawn once per node in Setup, a duration of 0.3 to 0.5 seconds and a delay of 0 to 0.2
        /// seconds; only ShowView and HideView use them.
        /// </summary>
        private float _randomAnimDuration;
        private float _randomAnimDelay;
        private GameObject nodePrefab;
        /// <summary>
        /// Keeps Highlight from restarting its tweens until Reset clears it.
        /// </summary>
        private bool highlighting;

        public VoxelDefinition NeighborDefinition { get; protected set; }

        public bool Visible
        {
            get { return visible; }
        }

        /// <summary>
        /// parentColor is never read, because the tint comes from the neighbor definition. The
        /// view's scale is captured here, so ShowView and IncrementScale return to the prefab's
        /// size.
        /// </summary>
        public void Setup(string parentColor,
                          VoxelDefinition neighborDefinition,
                          Action<Voxel.Side> onClick,
                          Action onHold,
                          Voxel.Side side)
        {
            NeighborDefinition = neighborDefinition;
            this.onClick = onClick;
            this.onHold = onHold;
            visible = true;
            _initialScale = view.transform.localScale;
            _randomAnimDuration = UnityEngine.Random.Range(0.3f, 0.5f);
            _randomAnimDelay = UnityEngine.Random.Range(0.0f, 0.2f);
            SetPosition(side);
            SetupTexture(neighborDefinition);
        }

        /// <summary>
        /// Tints the first MeshRenderer under the node with TextureChanger.PREFIX_NODE prepended to
        /// the color; ResetTintColor restores the neighbor's color the same way.
        /// </summary>
        public void TintColor(string color)
        {
            MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();
            string nodeColor = TextureChanger.PREFIX_NODE + color;
            TextureChanger.Instance.TintTexture(meshRenderer, nodeColor);
        }

        public void ResetTintColor()
        {
            SetupTexture(NeighborDefinition);
        }

        /// <summary>
        /// Hiding deactivates the whole node; the owning voxel reads Visible for its surround
        /// checks.
        /// </summary>
        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
            this.visible = visible;
        }

        protected virtual void SetupTexture(VoxelDefinition definition)
        {
            MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();
            string nodeColor = TextureChanger.PREFIX_NODE + definition.Color;
            TextureChanger.Instance.TintTexture(meshRenderer, nodeColor);
        }

        private void SetPosition(Voxel.Side side)
        {
            this.side = side;
            transform.localRotation = Voxel.NodeRotation[side];
        }

        public override void OnTap()
        {
            onClick(side);
        }

        public override void OnHold()
        {
            onHold();
        }

        public void ShowView()
        {
            TweenScale(_initialScale, _randomAnimDelay);
        }

        public void HideView()
        {
            TweenScale(Vector3.zero, _randomAnimDelay);
        }

        /// <summary>
        /// Acts only on visible nodes: it shrinks the view to 70% of its initial scale, tweens the
        /// circle to 0.75 and lets Highlight run again.
        /// </summary>
        public void Reset()
        {
            if (visible)
            {
                ReduceScale();
                ReduceCircle();
                highlighting = false;
            }
        }

        private void ReduceCircle()
        {
            Garvotor.Tweening.TweenScale.Begin(circle, CIRCLE_SCALE_DURATION, new Vector3(0.75f, 0.75f)).SetPlayMethod(Tweener.Method.Linear);
        }

        /// <summary>
        /// Runs once until Reset: it grows the view back to its initial scale and ping-pongs the
        /// circle toward full size.
        /// </summary>
        public void Highlight()
        {
            if (visible && !highlighting)
            {
                IncrementScale();
                HighlightCircle();
                highlighting = true;
            }
        }

        public void HighlightAllNodes()
        {
            Highlight();
        }

        private void HighlightCircle()
        {
            Garvotor.Tweening.TweenScale.Begin(circle, TWEEN_SCALE_DURATION, new Vector3(1f, 1f)).SetPlayStyle(Tweener.Style.PingPong)
                .SetPlayMethod(Tweener.Method.Linear);
        }


        private void IncrementScale()
        {
            Garvotor.Tweening.TweenScale.Begin(view, SCALE_DURATION, _initialScale).SetPlayMethod(Tweener.Method.Linear);
        }

        private void ReduceScale()
        {
            Garvotor.Tweening.TweenScale.Begin(view, SCALE_DURATION, _initialScale*0.7f).SetPlayMethod(Tweener.Method.Linear);
        }

        /// <summary>
        /// Shared by ShowView and HideView, with this node's random duration and delay.
        /// </summary>
        private void TweenScale(Vector3 scale, float delay)
        {
            Garvotor.Tweening.TweenScale.Begin(view, _randomAnimDuration, scale).SetPlayMethod(Tweener.Method.Linear).SetDelay(delay);
        }
    }
}
