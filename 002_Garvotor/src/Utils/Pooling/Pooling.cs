namespace Garvotor.Utils.Pooling
{
}
