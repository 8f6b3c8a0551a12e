/*
 * PlayMaker action that starts a music clip through MusicManager with fade-out and fade-in times,
 * on entering its state or, when actionInStateExit is set, on leaving it.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("GameObject")]
    public class PMMusicPlay : FsmStateAction {
        public bool actionInStateExit;
        public AudioClip musicSource;
        public string musicResourceName;
        public FsmFloat volume;
        public float fadeOut;
        public float fadeIn;

        public override void Reset() {
            actionInStateExit = false;
            musicSource = null;
        }

        public override void OnEnter() {
            if (!actionInStateExit) {
                // A directly assigned clip wins; otherwise the name is looked up in the
                // DCResourceProvider registry, not used as a raw path. With neither set, no clip
                // is played, but the volumes below are still applied.
                if (musicSource != null) {
                    MusicManager.play(musicSource, fadeOut, fadeIn);
                }
                else if (!string.IsNullOrEmpty(musicResourceName)) {
					MusicManager.play(DCResourceProvider.Load<AudioClip>(musicResourceName), fadeOut, fadeIn);
                }
                MusicManager.masterVolume = volume.Value;
				// A musicVolume setting of 2, for example, gives 0.5.
				MusicManager.setVolume(SettingData.Instance.musicVolume / 4f, 0f);
			}
            Finish();
        }

        public override void OnExit() {
            if (actionInStateExit) {
                if (musicSource != null) {
                    MusicManager.play(musicSource, fadeOut, fadeIn);
                }
                else if (!string.IsNullOrEmpty(musicResourceName)) {
					MusicManager.play(DCResourceProvider.Load<AudioClip>(musicResourceName), fadeOut, fadeIn);
                }
                MusicManager.masterVolume = volume.Value;
				MusicManager.setVolume(SettingData.Instance.musicVolume / 4f, 0f);
			}
        }
    }
}
