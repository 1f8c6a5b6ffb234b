/*
 * Turns Unity UI pointer input on and off per canvas by enabling or disabling GraphicRaycaster
 * components, each tagged with a GuiRaycastGroup. The service is built from an array of serialized
 * entries, each pairing one raycaster with one group. The group methods scan the whole array and
 * switch every entry whose tag matches, while the "all" methods switch every entry regardless of
 * group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace PirateKings.Assets.Scripts.Framework.Services
{
    public class GuiRaycastService : IGuiRaycastService
    {
        /// <summary>
        /// Stores the array reference passed in; its order only decides the order in which
        /// raycasters are switched.
        /// </summary>
        private readonly GuiRaycastServiceData[] _guiRaycastServiceData;

        #region Constructors

        public GuiRaycastService(GuiRaycastServiceData[] guiRaycastServiceData)
        {
            _guiRaycastServiceData = guiRaycastServiceData;
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Several entries may share a group and all of them are switched together; a group with no
        /// entries changes nothing.
        /// </summary>
        public void EnableGuiRaycastGroup(GuiRaycastGroup group)
        {
            foreach (GuiRaycastServiceData guiRaycastServiceData in _guiRaycastServiceData)
            {
                if (guiRaycastServiceData.GuiRaycastGroup == group)
                {
                    guiRaycastServiceData.TurnOnRaycaster();
                }
            }
        }

        public void DisableGuiRaycastGroup(GuiRaycastGroup group)
        {
            foreach (GuiRaycastServiceData guiRaycastServiceData in _guiRaycastServiceData)
            {
                if (guiRaycastServiceData.GuiRaycastGroup == group)
                {
                    guiRaycastServiceData.TurnOffRaycaster();
                }
            }
        }

        public void EnableAllGuiRaycastGroups()
        {
            foreach (GuiRaycastServiceData guiRaycastServiceData in _guiRaycastServiceData)
            {
                guiRaycastServiceData.TurnOnRaycaster();
            }
        }

        public void DisableAllGuiRaycastGroups()
        {
            foreach (GuiRaycastServiceData guiRaycastServiceData in _guiRaycastServiceData)
            {
                guiRaycastServiceData.TurnOffRaycaster();
            }
        }

        #endregion Public methods
    }

    /// <summary>
    /// Serializable so Unity can fill the raycaster and group from the inspector; the empty
    /// constructor leaves both at their serialized or default values.
    /// </summary>
    [Serializable]
    public class GuiRaycastServiceData
    {
        #region Constructors

        public GuiRaycastServiceData() { }

        #endregion Constructors

        #region Serialized fields

        [SerializeField] private GraphicRaycaster _graphicRaycaster = null;
        [SerializeField] private GuiRaycastGroup _guiRaycastGroup = default(GuiRaycastGroup);

        #endregion Serialized fields

        #region Properties

        public GuiRaycastGroup GuiRaycastGroup
        {
            get { return _guiRaycastGroup; }
        }

        #endregion Properties

        #region Public methods

        public void TurnOffRaycaster()
        {
            // A disabled GraphicRaycaster stops its canvas's graphics from receiving pointer
            // events while they stay visible.
            _graphicRaycaster.enabled = false;
        }

        public void TurnOnRaycaster()
        {
            _graphicRaycaster.enabled = true;
        }

        #endregion Public methods
    }
}
