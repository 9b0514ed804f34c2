/*
 * Records microphone audio to a file and plays a file back, holding one MediaRecorder and one
 * MediaPlayer. StartRecorder creates the recorder on first use, or resets it on later calls. It
 * then sets source, format, encoder and output, prepares and starts. StopRecorder stops and
 * releases the recorder and clears the field, so the next recording starts from a new instance.
 * Failures are written to the console and not passed on.
 */
using Android.Media;
using Android.Runtime;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers
{
    public class TIDMediaProvider
    {
        private MediaRecorder _mediaRecorder;
        private MediaPlayer _mediaPlayer;
        public TIDMediaProvider()
        {
        }

        /// <summary>
        /// This assumes a recorder already exists from an earlier StartRecorder. It only
        /// configures, and does not prepare or start.
        /// </summary>
        public void SetupAudioRecorder(string pathFile)
        {
            _mediaRecorder.Reset();
            _mediaRecorder.SetAudioSource(AudioSource.Mic);
            _mediaRecorder.SetOutputFormat(OutputFormat.Mpeg4);
            _mediaRecorder.SetAudioEncoder(AudioEncoder.HeAac);
            _mediaRecorder.SetOutputFile(pathFile);
        }

        public void StartRecorder(string filePath)
        {
            try
            {
                if(_mediaRecorder == null)
                {
                    _mediaRecorder = new MediaRecorder();
                }
                else
                {
                    _mediaRecorder.Reset();
                }
                // MediaRecorder requires this order after Reset: source, then output format, then
                // encoder and output file, all before Prepare.
                _mediaRecorder.SetAudioSource(AudioSource.Mic);
                _mediaRecorder.SetOutputFormat(OutputFormat.Mpeg4);
                _mediaRecorder.SetAudioEncoder(AudioEncoder.HeAac);
                _mediaRecorder.SetOutputFile(filePath);

                _mediaRecorder.Prepare();
                _mediaRecorder.Start();

            }
            catch (Exception ex)
            {
                Console.Out.WriteLine(ex.StackTrace);
            }
        }

        public void StopRecorder()
        {
            if (_mediaRecorder != null)
            {
                try
                {
                    _mediaRecorder.Stop();
                    _mediaRecorder.Release();
                    _mediaRecorder = null;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Recording stop Error -- " + ex.Message);
                }
            }
        }

        public void StartPlayRecord(string pathSave)
        {
            // Each call releases any previous player, then creates a new one in the field.
            _mediaPlayer?.Release();
            _mediaPlayer = new MediaPlayer();
            try
            {
                _mediaPlayer.SetDataSource(pathSave);
                _mediaPlayer.Prepare();
                _mediaPlayer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Media player error --- " + ex.Message);
                _mediaPlayer.Release();
                _mediaPlayer = null;

            }
        }

        /// <summary>
        /// The current player is stopped and released. The path argument is not read.
        /// </summary>
        public void StopPlayRecord(string pathSave)
        {
            if (_mediaPlayer != null)
            {
                _mediaPlayer.Stop();
                _mediaPlayer.Release();
                _mediaPlayer = null;
            }
        }
    }
}
