/*
 * Clears the text of an augmented object's core shape; objects that are not ObjectBase instances
 * are left as they are, and no error is raised.
 */
using Dratanor.Office;
using Dratanor.PowerPoint;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public static class TextClearing
    {
        public static void ClearText(IObject @object)
        {
            var objectBase = @object as ObjectBase;

            if (objectBase is null)
            {
                return;
            }

            objectBase.CoreShape.UnsafeClearText();
        }
    }
}
