// Stand-in for DOTween (not its code): DOSetter, writes the value a DOTween.To tween moves.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}
