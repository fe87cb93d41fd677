// Stand-in for Unity's UnityEngine.CanvasGroup (the engine is not on this machine): it keeps its alpha and
// its interactable and blocksRaycasts flags; Selectable reads interactable as Unity does.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public sealed class CanvasGroup : Behaviour
    {
        [Range(0f, 1f)] [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }
}
