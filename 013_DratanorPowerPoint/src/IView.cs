/*
 * A view whose one action moves to the slide at a given index.
 */
namespace Dratanor.PowerPoint
{
	public interface IView
	{
        void GotoSlide(int index);
	}
}
