/*
 * Sets a color property on a material, either at once or blended over a number of seconds. The
 * material comes from the first Renderer in a Component, Transform or GameObject target, or from a
 * Renderer or Material passed directly. With "seconds" above zero, Update lerps from the current
 * color one frame at a time.
 */
using Garvotor.Tasks.Parameter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class SetShaderColorSubTask : AbstractSubTask
    {
        public SetShaderColorSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override IEnumerator Update()
        {
            object target = this.GetParameterValue<object>("target");
            string parameter = this.GetParameterValue<string>("parameter");
            Color targetColor = this.GetParameterValue<Color>("color");
            float seconds = this.TryGetParameterValue<float>("seconds", 0f);

            Material material = null;

            if (target != null)
            {
                if (target is Component)
                {
                    // Renderer.material gives that renderer its own material instance, so other
                    // renderers are unaffected. A Material passed directly is changed itself.
                    material = ((Component)target).GetComponentInChildren<Renderer>().material;
                }
                else if (target is Transform)
                {
                    material = ((Transform)target).GetComponentInChildren<Renderer>().material;
                }
                else if (target is GameObject)
                {
                    material = ((GameObject)target).GetComponentInChildren<Renderer>().material;
                }
                else if (target is Renderer)
                {
                    material = ((Renderer)target).material;
                }
                else if (target is Material)
                {
                    material = (target as Material);
                }

                if (seconds > 0)
                {
                    float elapsedTime = 0f;

                    Color fromColor = material.GetColor(parameter);

                    while (elapsedTime < seconds)
                    {
                        // t follows elapsed frame time. For example, seconds 2 and elapsed 0.5
                        // give t 0.25, a quarter of the way from the starting color.
                        float t = elapsedTime / seconds;

                        material.SetColor(parameter, Color.Lerp(fromColor, targetColor, t));

                        elapsedTime += Time.deltaTime;
                        yield return null;
                    }
                }

                // The loop ends before t reaches 1, so this final write sets the exact target
                // color, and it is the only write when seconds is 0.
                material.SetColor(parameter, targetColor);
            }

            yield return null;
        }
    }
}
