/*
 * Sound settings stored in PlayerPrefsDB as two flags, one for sound effects and one for music.
 * Both read as enabled until first set, and each toggle writes the opposite state and saves at
 * once. The playback methods accept their arguments and do nothing.
 */
using BrataRen.Framework.Services.DBService;

namespace BrataRen.Framework.Services.AudioService
{
    public interface IAudio
    {
        void PlayEffect(string name, float volume = 1f, float pitch = 1f, bool loop = false);
        void PlayMusic(int track, int volume);
        bool IsMuted();
        bool IsMusicMuted();
        void ToggleAudio();
        void ToggleMusic();
    }

    // The settings are kept in the DB under the SettingsType names. There is no audio output here.
    public class Audio : IAudio
    {
        private const string SOUND_ENABLED_KEY = "SFX";
        private const string MUSIC_ENABLED_KEY = "MUSIC";

        private readonly PlayerPrefsDB db;

        public Audio(PlayerPrefsDB db)
        {
            this.db = db;
        }

        public void PlayEffect(string name, float volume = 1f, float pitch = 1f, bool loop = false)
        {
        }

        public void PlayMusic(int track, int volume)
        {
        }

        public bool IsMuted()
        {
            return !db.GetBool(SOUND_ENABLED_KEY, true);
        }

        public bool IsMusicMuted()
        {
            return !db.GetBool(MUSIC_ENABLED_KEY, true);
        }

        public void ToggleAudio()
        {
            // Writing the current muted state as the enabled flag flips it. With no key stored,
            // IsMuted is false, so false is saved and sound becomes muted.
            db.SetBool(SOUND_ENABLED_KEY, IsMuted(), true);
        }

        public void ToggleMusic()
        {
            db.SetBool(MUSIC_ENABLED_KEY, IsMusicMuted(), true);
        }
    }
}
