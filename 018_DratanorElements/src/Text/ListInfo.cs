/*
 * Holds the bullet width for a list, with a shared zero-width Empty instance.
 */
namespace Dratanor.Elements.Text
{
    public class ListInfo
    {
        public ListInfo(double bulletWidth)
        {
            this.BulletWidth = bulletWidth;
        }

        public static ListInfo Empty { get; } = new ListInfo(0f);

        public double BulletWidth { get; }
    }
}
