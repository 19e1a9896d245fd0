/*
 * Switches the ParticleSystems found from a source object between world and local simulation
 * space. Update reads its parameters and yields once before touching anything. It then gathers the
 * systems with GetComponentsInChildren from a Component or GameObject source, or wraps a
 * ParticleSystem, and sets each one.
 */
using Garvotor.Tasks.Parameter;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Xml.Utils;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class SetParticleSystemSimulationSpaceSubTask : AbstractSubTask
    {
        public SetParticleSystemSimulationSpaceSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override IEnumerator Update()
        {
            object source = GetParameterValue <object>("source");
            string simulationSpace = GetParameterValue <string>("simulationSpace");

            yield return null;

            ParticleSystem[] list = null;

            if(source != null)
            {
                if (source is Component)
                    list = ((Component) source).GetComponentsInChildren<ParticleSystem>();
                else if (source is GameObject)
                    list = ((GameObject) source).GetComponentsInChildren<ParticleSystem>();
                else if (source is ParticleSystem )
                    list = new[] {source as ParticleSystem};
               

                if (list != null && list.Length > 0)
                {
                    foreach (ParticleSystem system in list)
                    {
                        // Only the exact lowercase string "world" selects World. Any other value,
                        // such as "World" or "local", selects Local.
                        system.simulationSpace = (simulationSpace == "world") ? ParticleSystemSimulationSpace.World : ParticleSystemSimulationSpace.Local;
                    }
                }
            }

            yield return null;
        }
    }
}
