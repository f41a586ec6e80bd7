// Stand-in for DOTween (not its code): StringOptions, how a DOText tween treats its text (rich-text tags or plain).
namespace DG.Tweening.Plugins.Options
{
    public struct StringOptions
    {
        public bool richTextEnabled;
    }
}
