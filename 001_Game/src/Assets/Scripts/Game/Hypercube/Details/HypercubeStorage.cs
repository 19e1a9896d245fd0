/*
 * Storage contract for hypercube details: Get reads the stored details and Put replaces them.
 */
namespace Assets.Scripts.Game.Hypercube.Details
{
    public interface HypercubeStorage
    {
        HypercubeDetails Get();
        void Put(HypercubeDetails details);
    }
}
