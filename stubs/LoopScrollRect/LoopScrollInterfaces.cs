// Stand-in for the interfaces of the game's LoopScrollRect fork (qiankanglai/LoopScrollRect, modified; not in the source): the list's owner names each item's cell type, a cell learns its item index (SDK stand-in, see README).
namespace UnityEngine.UI
{
    public interface ILoopScrollContainer
    {
        string GetTypeForItem(int itemIdx);
    }

    public interface ICellIndexable
    {
        void SetScrollCellIndex(int idx);
    }
}
