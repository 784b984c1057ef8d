// Stand-in for EnhancedUI's EnhancedScroller package: the game imports the namespace without using it, so it
// holds only the scroller's delegate interface.
namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
    }
}
