// Stand-in for the namespace of the billing plug-in's REST kit: src only imports it (PlayerPrefsStorage.cs).
namespace P31RestKit
{
}
