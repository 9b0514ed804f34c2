/*
 * Declares adding a list of attachments to an idea or suggestion and deleting attachments by a
 * list of Guid ids, both scoped by ChallengePhases.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface ICommonAttacmentService
    {
        Task<List<Attachment>> AddAttachmetsAsync(string ideaOrSuggestionId, List<Attachment> attachments, ChallengePhases phase);

        Task DeleteAttachments(List<Guid> attachmentId, ChallengePhases phase);
    }
}
