// Namespace of the visual effects helpers, imported by the abilities; nothing in it is used yet.
namespace LorvaTor.VFX
{
}
