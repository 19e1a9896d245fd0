/*
 * Adds a rotation increment to the source quaternion by summing Euler angles, and stores the
 * result in result.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using Garvotor.Utils.Assets;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class IncrementQuaternionSubTask : AbstractSubTask
	{
		public IncrementQuaternionSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			Quaternion source = GetParameterValue<Quaternion>("source");
			object increment = TryGetParameterValue<object>("increment", null);

		    if (increment != null)
		    {
                // The increment may be a Vector3 of Euler angles or a Quaternion. Any other type,
                // or no increment, leaves result unset.
                Quaternion? quaternion = null;
                if (increment is Vector3)
                {
                    quaternion = Quaternion.Euler((Vector3)increment);
                }            
                else if (increment is Quaternion)
                {
                    quaternion = (Quaternion)increment;
                }

		        if (quaternion != null)
		        {
		            // Angles are added per axis and rebuilt: a source of (0,90,0) plus an
		            // increment of (0,45,0) gives (0,135,0). When several axes are involved, this
		            // differs from multiplying the quaternions.
		            Quaternion result = Quaternion.Euler(source.eulerAngles + ((Quaternion) quaternion).eulerAngles);
                    SetParameterValue("result", result);
		        }
					
		    }
            

			yield return null;
		}
	}
}
