/*
 * When the feature service reports it enabled, creates a helping hand through HelpingHand.Create,
 * either at a fixed position or attached to a target object with an offset. It then stores the
 * hand's GameObject in the task parameters as "prefab". With waitEnd set, the coroutine stays
 * alive until the hand reports Removed; otherwise, or when the feature is off, it yields one
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Loading;
using Game.Sound;
using Game.UI;
using Game.Facades;
using Game.Utils;
using UnityEngine;

namespace Game.Tasks.Popups
{
    public class ShowHelpingHandSubTask : AbstractSubTask
    {
        public ShowHelpingHandSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            if (AbstractFacade<FeatureService>.Instance.IsHelpingHandEnabled())
            {
                var asset = TryGetParameterValue("asset", string.Empty);
                var anim = TryGetParameterValue("anim", string.Empty);
                var delay = TryGetParameterValue("delay", 0f);
                var waitEnd = TryGetParameterValue("waitEnd", false);
                var position = TryGetParameterValue("position", Vector3.zero);
                var target = TryGetParameterValue<object>("target", null);
                var offset = TryGetParameterValue("offset", Vector3.zero);

                HelpingHand helpingHand;                

                // A null target selects the position overload, which ignores offset; any other
                // value is turned into a Transform by GetTransform and offset applies.
                if (target == null)
                {
                    helpingHand = HelpingHand.Create(asset, anim, position, delay);
                }
                else
                {
                    var transform = GetTransform(target);
                    helpingHand = HelpingHand.Create(asset, anim, transform, offset, delay);
                }

                TrySetParameterValue("prefab", helpingHand.gameObject);

                // Without waitEnd the task ends after one frame even though the hand may still be
                // showing.
                if (!waitEnd)
                    yield return null;
                else
                    while (!helpingHand.Removed)
                        yield return null;

            }
            else
            {
                yield return null;
            }
        }

        /// <summary>
        /// Accepts a Transform directly, or a Component or GameObject through its transform. Any
        /// other type yields null, which is then passed on to Create.
        /// </summary>
        private Transform GetTransform(object target)
        {
            if (target is Transform)
            {
                return target as Transform;
            }
            else if (target is Component)
            {
                return (target as Component).transform;
            }
            else if (target is GameObject)
            {
                return (target as GameObject).transform;
            }

            return null;
        }
    }
}
