/*
 * Stops a particle system found from a source object and can hand it over for removal once its
 * particles have died. The source may be a Component, GameObject or ParticleSystem. The first
 * ParticleSystem in it or its children is stopped together with its child systems. With
 * "destroyOnDead" set, the source's GameObject, the system and "timeout" are passed to the
 * ParticlesDestroyerBehaviour singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class StopParticleSystemSubTask : AbstractSubTask
    {
        public StopParticleSystemSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            object source = this.GetParameterValue <object> ("source");
            bool destroyOnDead = this.TryGetParameterValue <bool> ("destroyOnDead", false);
            float timeout = this.TryGetParameterValue("timeout", 0f);

            if (source != null)
            {
                ParticleSystem ps = null;
                GameObject psGameObject = null;
                // psGameObject is the source's own GameObject, which can be an ancestor of the
                // system that GetComponentInChildren found.
                if (source is Component)
                {
                    ps = ((Component)source).GetComponentInChildren<ParticleSystem>();
                    psGameObject = (((Component)source).gameObject);
                }
                else if (source is GameObject)
                {
                    ps = ((GameObject)source).GetComponentInChildren<ParticleSystem>();
                    psGameObject = ((GameObject)source);
                }
                else if (source is ParticleSystem )
                {
                    ps = source as ParticleSystem;
                    psGameObject = ((ParticleSystem)source).gameObject;
                }


                // A source with no ParticleSystem in it or its children does nothing.
                if (ps != null)
                {
                    ps.Stop(true);
                                        
                    if (destroyOnDead)
                    {
                        ParticlesDestroyerBehaviour.Instance.DestroyOnDead(psGameObject, ps, true, timeout);
                    }
                }
            }

            yield return null;
        }               
    }
}
