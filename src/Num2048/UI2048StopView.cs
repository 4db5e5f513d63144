/*
 * Pause screen for the 2048 mode: it mirrors the music, sound and shake settings of
 * GameController.Instance.SetMgr on its buttons, drives the game speed from a slider and offers
 * restart and return home. Init syncs the slider and the icons on each show. Each toggle handler
 * changes the setting first and then redraws its icon from the stored value.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Num2048
{
    public class UI2048StopView : UIInstance
    {
        private UI2048StopViewBind _bind;
        /// <summary>
        /// Cached at load; every toggle reads and writes settings through it.
        /// </summary>
        private SetMgr _setMgr;

        public static void Show()
        {
            UIMgr.Show<UI2048StopView>();
        }

        public static void Close()
        {
            Close<UI2048StopView>();
        }
        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            _bind = GetComponent<UI2048StopViewBind>();
            _setMgr = GameController.Instance.SetMgr;
            _bind.MusicBtn.onClick.AddListener(OnMusicBtn);
            _bind.SoundBtn.onClick.AddListener(OnSoundBtn);
            _bind.ShakeBtn.onClick.AddListener(OnShakeBtn);
            _bind.CloseBtn.onClick.AddListener(OnCloseBtn);
            _bind.RestStartBtn.onClick.AddListener(OnReStartBtn);
            _bind.ReturnHomeBtn.onClick.AddListener(OnHomBtn);
            // OnSpeedSlider reads the slider's own value, the same number Unity passes in.
            _bind.SpeedSlider.onValueChanged.AddListener(OnSpeedSlider);
        }
        public override void OnClose()
        {
            base.OnClose();
            // Open and close sounds are tied to OnShow and OnClose, so the close button and the
            // home button both play the close sound.
            AudiosMgr.Instance().PlaySound(global::SoundName.close);

        }
        protected override void OnShow()
        {
            base.OnShow();
            AudiosMgr.Instance().PlaySound(global::SoundName.open);
            Init();

        }
        protected override void Disable()
        {
            base.Disable();
        }
        protected override void Enable()
        {
            base.Enable();
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        void Init()
        {
            // Setting value fires onValueChanged when the value changes, so OnSpeedSlider also
            // hands this rate back to SetSpeed.
            _bind.SpeedSlider.value= GameController.Instance.Num2048Controller.GetSpeedRate();
            if (_setMgr.IsMusic())
            {
                UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_Music");
            }
            else
            {
                UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_musicOff");
            }
            if (_setMgr.IsSound())
            {
                UIUtility.SetSprite(_bind.SoundImage, EImagePath.icon, "Btn_Voice");
            }
            else
            {
                UIUtility.SetSprite(_bind.SoundImage, EImagePath.icon, "Btn_voiceOff");
            }
            if (_setMgr.Shock())
            {
                UIUtility.SetSprite(_bind.ShakeImage, EImagePath.icon, "Btn_Shock");
            }
            else
            {
                UIUtility.SetSprite(_bind.ShakeImage, EImagePath.icon, "Btn_shockOff");
            }
        }
        private void OnMusicBtn()
        {
            // Toggles the stored music state; the icon is then picked from IsMusic, so it reflects
            // the value read back.
            _setMgr.SetMusicSate();

            if (_setMgr.IsMusic())
            {
                UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_Music");
            }
            else
            {
                UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_musicOff");
            }

        }
        private void OnSoundBtn()
        {
            // Same pattern as music: toggle first, then choose the icon from IsSound.
            _setMgr.SetSoundSate();
            if (_setMgr.IsSound())
            {
                UIUtility.SetSprite(_bind.SoundImage, EImagePath.icon, "Btn_Voice");
            }
            else
            {
                UIUtility.SetSprite(_bind.SoundImage, EImagePath.icon, "Btn_voiceOff");
            }
        }
        private void OnShakeBtn()
        {
            // Shake is flipped explicitly by writing the negation of its current value.
            _setMgr.SetShock(!_setMgr.Shock());

            if (_setMgr.Shock())
            {
                UIUtility.SetSprite(_bind.ShakeImage, EImagePath.icon, "Btn_Shock");
            }
            else
            {
                UIUtility.SetSprite(_bind.ShakeImage, EImagePath.icon, "Btn_shockOff");
            }
        }
        private void OnCloseBtn()
        {
            OnClose();
        }
        private void OnReStartBtn()
        {
            UIRestartView.Show(this,GameType.Game2048);
        }
        private void OnHomBtn()
        {
            // Order: the main view closes first, which switches the mode's music off, then the
            // home screen opens and this panel closes last; UI2048MainView.Instance must already
            // be set by the main view's load.
            UI2048MainView.Instance.OnClose();
            UIMainView.Show();
            OnClose();
        }
        private void OnSpeedSlider(float value)
        {
            // The value comes from the slider itself, so a drag and the write in Init both set the
            // same rate.
            GameController.Instance.Num2048Controller.SetSpeed(_bind.SpeedSlider.value);
        }
    }
}
