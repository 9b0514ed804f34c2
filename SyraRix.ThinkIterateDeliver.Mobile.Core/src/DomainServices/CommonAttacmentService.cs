/*
 * Uploads a batch of attachments for one idea or suggestion through the image file service and
 * builds a result list from its replies; deletion is passed straight through with the phase.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
	public class CommonAttacmentService : ICommonAttacmentService
	{
		private readonly IImageFileService _fileService;

		public CommonAttacmentService(
			IImageFileService fileService)
		{
			_fileService = fileService;
		}

		public async Task<List<Attachment>> AddAttachmetsAsync(
			string ideaOrSuggestionId, List<Attachment> attachments, ChallengePhases phase)
		{
			var responceAttachements = new List<Attachment>();
			foreach (Attachment attachment in attachments)
			{
				// The caller's attachment objects are changed, since each gets the phase before
				// upload.
				attachment.Phase = phase;
				// new Guid throws FormatException when the id is not in GUID format; uploads run
				// one at a time, so earlier ones have finished when a later one throws.
				AttachmentDetails respond = await _fileService.AddAttachment(attachment, new Guid(ideaOrSuggestionId), phase);

				// A null reply leaves that attachment out, so the result can be shorter than the
				// input.
				if (respond != null)
				{
					Attachment responseAttachment = new Attachment
					{
						Id = respond.Id.ToString(),
						FileName = respond.FileName,
						Url = respond.Url,
						Size = respond.Size
					};

					responceAttachements.Add(responseAttachment);
				}
			}

			return responceAttachements;
		}

		public async Task DeleteAttachments(List<Guid> attachmentIds, ChallengePhases phase)
		{
			await _fileService.DeleteAttachments(attachmentIds, phase);
		}
	}
}
