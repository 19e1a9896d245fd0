namespace Garvotor.GarvotorSocial
{
}
