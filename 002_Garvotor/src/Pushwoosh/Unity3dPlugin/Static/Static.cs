namespace Garvotor.Pushwoosh.Unity3dPlugin.Static
{
}
