// Stand-in for TypefaceAnimator, a text-animation asset for Unity that no package registry serves.
// GameManager only gets it as a component from the phase-up banner and calls none of its members.
public class TypefaceAnimator : UnityEngine.MonoBehaviour
{
}
