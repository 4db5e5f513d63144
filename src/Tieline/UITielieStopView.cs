/*
 * Runs the pause menu. OnLoadFinish caches the SetMgr and wires six buttons. OnShow plays the open
 * sound, and Init sets the music, sound and shake icons from the current settings. Each toggle
 * changes its setting through SetMgr and then redraws its icon from the value read back. Restart
 * hands this view to UIRestartView. Home shows the main view, then closes both the game view and
 * this one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tieline
{
    public class UITielieStopView : UIInstance
    {
        private UITielieStopViewBind _bind;
        private SetMgr _setMgr;

        public static void Show()
        {
            UIMgr.Show<UITielieStopView>();
        }

        public static void Close()
        {
            Close<UITielieStopView>();
        }

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            _bind = GetComponent<UITielieStopViewBind>();
            // Cached once at load; every show and toggle reads settings through it.
            _setMgr = GameController.Instance.SetMgr;
            _bind.MusicBtn.onClick.AddListener(OnMusicBtn);
            _bind.SoundBtn.onClick.AddListener(OnSoundBtn);
            _bind.ShakeBtn.onClick.AddListener(OnShakeBtn);
            _bind.CloseBtn.onClick.AddListener(OnCloseBtn);
            _bind.RestStartBtn.onClick.AddListener(OnReStartBtn);
            _bind.ReturnHomeBtn.onClick.AddListener(OnHomBtn);
        }

        public override void OnClose()
        {
            base.OnClose();
        }

        protected override void OnShow()
        {
            base.OnShow();
            AudiosMgr.Instance().PlaySound(global::SoundName.open);
            // Runs on every show, so the icons match settings changed since the last opening.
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

        private void Init()
        {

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


        void OnMusicBtn()
        {

            // The icon follows the value read back after the toggle, not an assumed new state.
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

        void OnSoundBtn()
        {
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

        void OnShakeBtn()
        {
            // Shake is flipped here by negating the current value, while music and sound each use
            // their own toggle method.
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

        void OnCloseBtn()
        {
            // Calls OnClose directly, then plays the close sound.
            OnClose();
            AudiosMgr.Instance().PlaySound(global::SoundName.close);
        }

        void OnReStartBtn()
        {
            // Passes this view and the game type along; this view stays open here.
            UIRestartView.Show(this, GameType.tieline);
        }

        void OnHomBtn()
        {
            // The main view is opened before the game view and this view close.
            UIMainView.Show(null);
            UITielineMainView.Instance.OnClose();
            OnClose();
        }
    }
}
