/*
 * Serializable pair of a stored try count and a refill start time, turned to and from JSON by the
 * storage classes.
 */
using System;
using Newtonsoft.Json;

namespace Assets.Scripts.Game.Hypercube.Details
{
    public class HypercubeDetails
    {
        public int tries;
        public DateTime? startLoadingDate;

        public HypercubeDetails(int tries, DateTime? startLoadingDate)
        {
            this.tries = tries;
            this.startLoadingDate = startLoadingDate;
        }
    }
}
