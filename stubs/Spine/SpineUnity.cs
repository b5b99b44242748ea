// Stand-in for the spine-unity namespace Spine.Unity: the client imports it (HeroEquipAttach) but uses nothing from it.
namespace Spine.Unity
{
    static class NamespaceHolder
    {
    }
}
