/*
 * Uploads a presentation file as a named template into a collection, with a listing flag and
 * progress recording.
 */
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Templates;

public interface ICloudPowerPointPresentationTemplateUploader
{
	Task UploadFile(IFilePath filePath, string templateName, string collectionId, bool isListed,
		IProgressRecording progress);
}
