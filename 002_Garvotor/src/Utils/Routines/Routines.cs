namespace Garvotor.Utils.Routines
{
}
