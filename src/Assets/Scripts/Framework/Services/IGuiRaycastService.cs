namespace PirateKings.Assets.Scripts.Framework.Services
{
    public interface IGuiRaycastService
    {
        void EnableGuiRaycastGroup(GuiRaycastGroup group);
        void DisableGuiRaycastGroup(GuiRaycastGroup group);
        void EnableAllGuiRaycastGroups();
        void DisableAllGuiRaycastGroups();
    }

    /// <summary>
    /// The groups of canvases whose touch input is switched together.
    /// </summary>
    public enum GuiRaycastGroup
    {
        MainHud,
        Popups,
        MiniGame
    }
}
