using System;
using JellyTools.Extensions;
using UnityEngine;

namespace PirateKings.Assets.Scripts.Framework.Views.Popups
{
    /// <summary>
    /// The popup that opens the bonus round; its button closes it.
    /// </summary>
    public class EasterMiniGameStartPopupView : MonoBehaviour
    {
        public event Action ButtonClicked;

        #region Public methods

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The button's click.
        /// </summary>
        public void OnButtonClicked()
        {
            gameObject.SetActive(false);
            ButtonClicked.SafeInvoke();
        }

        #endregion
    }
}
