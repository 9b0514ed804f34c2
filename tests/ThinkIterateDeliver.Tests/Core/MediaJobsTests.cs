/*
 * Drives the app's media paths end to end against the test backend: each test signs in, opens one
 * seeded challenge, feeds a device file or recording through the app's own services, and catches
 * the screen that opens from the presenter's list of shown view models. Posting fills the add
 * screen, runs its post command and then polls the idea service until the server copy reports the
 * expected cover or attachment. The bytes stored on the server are then downloaded over HTTP and
 * compared with what was written on the device. Every helper counts the presenter's shown list
 * before acting and skips that many entries, so only screens opened by the action itself are
 * matched.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // Photos, voice notes and attachments: a file from the device goes through the app's own processing, is uploaded
    // with a new idea, and an idea's attachment is downloaded to the device and opened from there.
    public class MediaJobsTests
    {
        /// <summary>
        /// Id of the seeded challenge that every test here opens; OpenChallenge parses it into a
        /// Guid for the navigation parameter.
        /// </summary>
        const string GreenerOffices = "630a2a5f-1adf-5527-9768-8185c8798812";

        /// <summary>
        /// Signs in, navigates to the challenge details and returns only once both its header and
        /// at least one idea cell have loaded. Callers then read ChallengeItemDetails and the
        /// published idea's parent challenge without racing the load.
        /// </summary>
        static async Task<ChallengeDetailsViewModel> OpenChallenge()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            // The shown count is taken before navigating, so a details screen opened by an earlier
            // call or an earlier test is skipped below and never matched.
            var shown = AppHarness.Presenter.Shown.Count;
            // The navigation task is discarded rather than awaited; arrival of the screen is
            // detected by polling the presenter instead.
            _ = Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<ChallengeDetailsViewModel, ChallengeDetailNavigationParameter>(new ChallengeDetailNavigationParameter(new Guid(GreenerOffices)));
            var details = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<ChallengeDetailsViewModel>().FirstOrDefault());
            // A second wait, because the view model appears in the presenter before its header and
            // item list are filled; without it, callers' lookups over ChallengeItemDetails could
            // see an empty list.
            await AppHarness.Until(() => details.ChallengeHeader != null && details.ChallengeItemDetails.Count > 0);
            return details;
        }

        /// <summary>
        /// Runs the action, then polls through AppHarness.Until for the first view model of type T
        /// shown after it, skipping by count the entries that were already shown.
        /// </summary>
        static async Task<T> Shown<T>(Func<Task> action) where T : class
        {
            var shown = AppHarness.Presenter.Shown.Count;
            await action();
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<T>().FirstOrDefault());
        }

        /// <summary>
        /// Writes the bytes to a new temp file named by a dashless 32-digit Guid, a '-' and the
        /// given name, e.g. 'cover.png' becomes '&lt;guid&gt;-cover.png', so repeated runs never
        /// reuse a path.
        /// </summary>
        static string DeviceFile(string name, byte[] data)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-" + name);
            File.WriteAllBytes(path, data);
            return path;
        }

        // The picked or taken photo as the challenge screen hands it on (the view's picker answer, then FileProcessManager).
        static Task<AddIdeaViewModel> AddIdeaWithPhoto(ChallengeDetailsViewModel details, string photo, AttachingMode mode) =>
            Shown<AddIdeaViewModel>(() => FileProcessManager.PrepareFileParams(new FileResult(photo, "image/png"), details.SetFileData, mode));

        /// <summary>
        /// Waits until the add screen's Fullname is set before editing it, posts under a unique
        /// title, finds the new cell by that title, then polls the server copy until the caller's
        /// predicate accepts it and returns that copy.
        /// </summary>
        static async Task<IdeaExtendedDetails> Post(ChallengeDetailsViewModel details, AddIdeaViewModel add, Func<IdeaExtendedDetails, bool> uploaded)
        {
            await AppHarness.Until(() => add.Fullname != null);
            // Six hex digits from a new Guid make the title unique, so the cell lookup below
            // cannot match an idea posted by an earlier run.
            var title = "Media " + Guid.NewGuid().ToString("N").Substring(0, 6);
            add.IdeaTitle = title;
            add.PostCommand.Execute(null);
            var cell = await AppHarness.Until(() => details.ChallengeItemDetails.FirstOrDefault(c => c.ChallengeItem.Title == title));
            var ideas = Mvx.IoCProvider.Resolve<IChallengeIdeaService>();
            IdeaExtendedDetails idea = null;
            // The assignment inside the lambda keeps the last copy fetched, so the value returned
            // is exactly the one the predicate accepted; each fetch blocks on .Result inside the
            // poll.
            await AppHarness.Until(() => uploaded(idea = ideas.GetItemAsync(cell.ChallengeItem.Id, ChallengePhases.Ideate).Result));
            return idea;
        }

        /// <summary>
        /// Downloads with a new HttpClient from the absolute URL the server handed back.
        /// </summary>
        static Task<byte[]> Download(string url) => new HttpClient().GetByteArrayAsync(url);

        [Fact]
        public async Task A_photo_taken_as_cover_is_uploaded_with_the_new_idea()
        {
            var details = await OpenChallenge();
            // These bytes are the expected value both for the base64 cover on the add screen and
            // for the later download.
            var photo = Backend.Files.Png("#1ea05a");
            var add = await AddIdeaWithPhoto(details, DeviceFile("cover.png", photo), AttachingMode.Cover);
            // Cover mode carries the unchanged file bytes as base64 and adds nothing to the
            // attachment list.
            Assert.Equal(Convert.ToBase64String(photo), add.CoverImageBase64);
            Assert.Empty(add.AttachmentItemViewModels);

            // Polls until the server copy has a non-empty cover URL; it must be https and serve
            // back the very bytes written to the device.
            var idea = await Post(details, add, i => !string.IsNullOrEmpty(i.CoverUrl));
            Assert.StartsWith("https://", idea.CoverUrl);
            Assert.Equal(photo, await Download(idea.CoverUrl));

            // reloaded, the challenge's idea cell loads the cover from the server's address
            var reloaded = await OpenChallenge();
            // Builds the Android list adapter over the reloaded items with a binding context on
            // the test application, creates one holder with view type 0 and binds it at the new
            // idea's index, so the check reads the image path the cell view actually received.
            var adapter = new MvxChallengesAdapter(new MvxAndroidBindingContext(ActivityHost.CurrentApplication, null)) { ItemsSource = reloaded.ChallengeItemDetails };
            var cell = adapter.OnCreateViewHolder(new FrameLayout(ActivityHost.CurrentApplication), 0);
            adapter.OnBindViewHolder(cell, reloaded.ChallengeItemDetails.ToList().FindIndex(c => c.ChallengeItem.Id == idea.Id));
            // The cached image view in the bound cell must point at the server's cover URL.
            Assert.Equal(idea.CoverUrl, cell.ItemView.FindViewById<MvxCachedImageView>(Resource.Id.imgCover).ImagePath);
        }

        [Fact]
        public async Task A_recorded_voice_note_is_attached_and_uploaded_with_the_new_idea()
        {
            var details = await OpenChallenge();
            // 3000 bytes of i*7 truncated to a byte, e.g. index 37 gives 259, which wraps to 3; a
            // varying body lets the download compare catch truncation or reordering.
            var voice = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            // The microphone widget records to the path the file service gives, then hands it to the attachment service.
            var path = Mvx.IoCProvider.Resolve<IImageFileService>().GetAttachmentFilePath(Guid.Empty.ToString(), MediaTypes.Audio);
            // The recording is written where the file service says the microphone records, so the
            // attachment service reads it back from that same path.
            File.WriteAllBytes(path, voice);
            var add = await Shown<AddIdeaViewModel>(() =>
            {
                // Passes the published idea's parent challenge, the current cells, the details
                // screen, a drafted idea, the recording path and the current tab.
                Mvx.IoCProvider.Resolve<IAttachmentFileService>().AddAttachmentAudioAndNavigate(details._publishedIdea.ParentChallenge, details.ChallengeItemDetails, details,
                    new IdeaExtendedDetails { Status = IdeaStatuses.Drafted }, path, details.CurrentTabPhase, null, null, "ChallengeDetilsViewModel");
                // The service call is not awaited; the action returns a completed task and Shown
                // detects the add screen by polling.
                return Task.CompletedTask;
            });
            // The pending attachment keeps the recording's file name unchanged.
            Assert.Equal(Path.GetFileName(path), add.NewAttachment.Attachment.FileName);

            // Posts and waits until the server lists exactly one attachment, whose name and
            // downloaded bytes must match the recording.
            var idea = await Post(details, add, i => i.Attachments?.Count == 1);
            Assert.Equal(Path.GetFileName(path), idea.Attachments[0].FileName);
            Assert.Equal(voice, await Download(idea.Attachments[0].Url));
        }

        [Fact]
        public async Task An_attachment_is_downloaded_once_then_opened_from_the_device()
        {
            var details = await OpenChallenge();
            var photo = Backend.Files.Png("#a03c1e");
            var add = await AddIdeaWithPhoto(details, DeviceFile("meter.png", photo), AttachingMode.Attachment);
            // Attachment mode puts the photo into the attachment list; after posting, the single
            // server attachment is taken.
            var attachment = (await Post(details, add, i => i.Attachments?.Count == 1)).Attachments[0];

            var cell = AttachmentCellViewModel.Create(attachment);
            // A new cell for the server attachment reports that it must be downloaded first.
            Assert.True(cell.ShouldDownloadAttachment);
            // The first interaction downloads; the test polls IsFileDownloaded and then compares
            // the local copy with the original bytes.
            cell.InteractWithFileCommand.Execute(null);
            await AppHarness.Until(() => cell.IsFileDownloaded);
            Assert.Equal(photo, File.ReadAllBytes(cell.LocalFilePath));

            OpenFileMessage opened = null;
            // Subscribes before the second interaction; disposing the token at the end of the test
            // drops the subscription.
            using var token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<OpenFileMessage>(m => opened = m);
            var again = AttachmentCellViewModel.Create(attachment);
            // A second cell for the same attachment resolves to the same local path, so it finds
            // the earlier download.
            Assert.Equal(cell.LocalFilePath, again.LocalFilePath);
            // The assertion follows Execute with no wait, so the open message carrying the local
            // path has to be published during the call itself.
            again.InteractWithFileCommand.Execute(null);
            Assert.Equal(cell.LocalFilePath, opened?.FilePath);
        }

        [Fact]
        public async Task A_photo_attached_to_a_new_idea_saved_as_draft_is_uploaded_with_the_draft()
        {
            var details = await OpenChallenge();
            var photo = Backend.Files.Png("#3c1ea0");
            var add = await AddIdeaWithPhoto(details, DeviceFile("sketch.png", photo), AttachingMode.Attachment);
            await AppHarness.Until(() => add.Fullname != null);
            var title = "Media draft " + Guid.NewGuid().ToString("N").Substring(0, 6);
            add.IdeaTitle = title;
            // Saves as a draft instead of posting; the draft is then looked up in the backend
            // store, not through the app.
            add.SaveAsDraftCommand.Execute(null);
            // Reads the store under its lock and matches only a draft with this title and exactly
            // one attachment, so the poll ends once the photo upload is attached.
            Backend.Draft Draft() { lock (Backend.Store.Gate) return Backend.Store.Data.Drafts.FirstOrDefault(d => d.Title == title && d.Attachments.Count == 1); }
            var draft = await AppHarness.Until(Draft);
            // The draft's attachment URL goes through Backend.Web.Resolve with the harness server
            // URL before the download, whose bytes must equal the photo.
            Assert.Equal(photo, await Download(Backend.Web.Resolve(draft.Attachments[0].Url, AppHarness.ServerUrl)));
        }

        [Theory]
        [InlineData(ChallengePhases.Ideate, typeof(AddIdeaViewModel))]
        [InlineData(ChallengePhases.Learn, typeof(AddSuggestionViewModel))]
        public async Task A_voice_note_opens_the_add_screen_of_the_tab_it_was_recorded_on(ChallengePhases tab, Type screen)
        {
            var details = await OpenChallenge();
            var path = Mvx.IoCProvider.Resolve<IImageFileService>().GetAttachmentFilePath(Guid.Empty.ToString(), MediaTypes.Audio);
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            // The post type follows the tab: an idea for Ideate, a suggestion for Learn, cast to
            // GenericChallengeItem so both branches share one type.
            var post = tab == ChallengePhases.Ideate ? (GenericChallengeItem)new IdeaExtendedDetails() : new SuggestionDetails();
            var shown = AppHarness.Presenter.Shown.Count;
            Mvx.IoCProvider.Resolve<IAttachmentFileService>().AddAttachmentAudioAndNavigate(details._publishedIdea.ParentChallenge, details.ChallengeItemDetails, details,
                post, path, tab, null, null, "ChallengeDetilsViewModel");
            // Takes the first screen of any type shown after the call, so the assertion fails if
            // some other screen opens first.
            var opened = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).FirstOrDefault());
            Assert.IsType(screen, opened);
        }

        [Fact]
        public async Task A_filmed_clip_opens_a_new_idea_of_the_ideate_tab_with_the_clip_attached()
        {
            var details = await OpenChallenge();
            // What the camera dialog hands on when the record button is released.
            var clip = new FileParams { FileRole = FileTypeRoles.MainForm, Name = "video_1.mp4", FilePath = "/device/video_1.mp4", Data = "AAEC", FileSize = 3, FileExtension = "mp4", IsVideoRecording = true };
            var add = await Shown<AddIdeaViewModel>(() =>
            {
                // The challenge item is built from the details screen's id with phase Ideate, and
                // Ideate is passed as the tab, which the add screen must report as
                // CurrentTabPhase.
                Mvx.IoCProvider.Resolve<IAttachmentFileService>().AddAttachmentVideoAndNavigate(new ChallengeListItemModel { Id = details.ChallengeId, Phase = ChallengePhases.Ideate },
                    details.ChallengeItemDetails, details, new IdeaExtendedDetails(), clip, ChallengePhases.Ideate, null, null, "ChallengeDetilsViewModel");
                return Task.CompletedTask;
            });
            Assert.Equal(ChallengePhases.Ideate, add.CurrentTabPhase);
            Assert.Equal("video_1.mp4", add.NewAttachment.Attachment.FileName);
        }

        [Fact]
        public async Task A_photo_picked_as_attachment_is_listed_on_the_new_idea_and_sets_no_cover()
        {
            var details = await OpenChallenge();
            var photo = DeviceFile("snap.png", Backend.Files.Png("#3c1ea0"));
            var add = await AddIdeaWithPhoto(details, photo, AttachingMode.Attachment);
            // Attachment mode leaves the cover unset.
            Assert.Null(add.CoverImageBase64);
            // DeviceFile prefixed the name with a dashless Guid and a '-', so the last piece after
            // splitting on '-' is 'snap.png'.
            Assert.Equal("snap.png", add.NewAttachment.Attachment.FileName.Split('-').Last());
        }

        [Fact]
        public async Task A_silent_recording_attaches_nothing()
        {
            var details = await OpenChallenge();
            var path = Mvx.IoCProvider.Resolve<IImageFileService>().GetAttachmentFilePath(Guid.Empty.ToString(), MediaTypes.Audio);
            // A zero-byte recording.
            File.WriteAllBytes(path, new byte[0]);
            var shown = AppHarness.Presenter.Shown.Count;
            Mvx.IoCProvider.Resolve<IAttachmentFileService>().AddAttachmentAudioAndNavigate(details._publishedIdea.ParentChallenge, details.ChallengeItemDetails, details,
                new IdeaExtendedDetails(), path, ChallengePhases.Ideate, null, null, "ChallengeDetilsViewModel");
            // No screen should open, so there is nothing to wait for; the test sleeps 500 ms and
            // then checks that the shown count did not grow.
            await Task.Delay(500);
            Assert.Equal(shown, AppHarness.Presenter.Shown.Count);
        }

        [Fact]
        public async Task An_attachment_the_server_no_longer_has_is_not_kept_on_the_device()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            // The URL points into the backend's files address under a fresh Guid, so the server
            // holds nothing there.
            var missing = new Attachment { Id = Guid.NewGuid().ToString(), FileName = "gone.pdf", Url = $"{Backend.Web.FilesUrl}/files/{Guid.NewGuid()}/gone.pdf" };
            var cell = AttachmentCellViewModel.Create(missing);
            // After the awaited download attempt, the cell must still ask to be downloaded and the
            // attachment service must report no local file.
            await cell.DownloadAttachment();
            Assert.True(cell.ShouldDownloadAttachment);
            Assert.False(Mvx.IoCProvider.Resolve<IAttachmentFileService>().IsFileExists(missing));
        }
    }
}
