// Namespace of the inspector drawers, imported by WaveSpawner; nothing in it is used at run time.
namespace LorvaTor.Drawer
{
}
