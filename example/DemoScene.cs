/*
 * Builds the bonus round's scene in code and hands back every piece of it. Each component is made
 * on its own inactive GameObject, its serialized fields are filled through
 * SceneSerialization.SetField, and only then are the chosen objects switched on. The canvases are
 * paired with their raycast groups into data the bootstrap receives along with the fx manager. The
 * fx manager in turn holds the animators, the camera, the particles and both popups. The returned
 * fields let the caller drive and inspect those same objects.
 */
using System.Linq;
using PirateKings;
using PirateKings.Assets.Scripts.Framework.Services;
using PirateKings.Assets.Scripts.Framework.Views.Popups;
using PirateKings.Framework.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The engine's part: the scene's GameObjects made, their serialized fields filled as loading
    /// the scene would, then activated, so that each Awake runs.
    /// </summary>
    public class DemoScene
    {
        /// <summary>
        /// One raycaster per entry of RAYCASTER_GROUPS, in the same order, so entries 2 and 3 are
        /// the two MiniGame canvases.
        /// </summary>
        public GraphicRaycaster[] Raycasters;
        public Animator EnterMiniGameAnimator;
        public Animator LeavesAnimator;
        public Animator EndPopupAnimator;
        public Camera BlastCamera;
        public ParticleSystem BlastParticleSystem;
        public EasterMiniGameStartPopupView StartPopup;
        public EasterMiniGameEndPopupView EndPopup;
        public Text BalanceText;
        public Text RewardText;
        public MiniGameFxManager FxManager;
        public GameBootstrap Bootstrap;

        /// <summary>
        /// The raycasters' groups: two canvases share the MiniGame group.
        /// </summary>
        public static readonly GuiRaycastGroup[] RAYCASTER_GROUPS =
        {
            GuiRaycastGroup.MainHud, GuiRaycastGroup.Popups, GuiRaycastGroup.MiniGame, GuiRaycastGroup.MiniGame
        };

        public static DemoScene Load()
        {
            DemoScene scene = new DemoScene();
            scene.Raycasters = new GraphicRaycaster[RAYCASTER_GROUPS.Length];
            // Raycasters and guiRaycastServiceData are parallel arrays: entry i of each belongs to
            // the canvas named Canvas plus i and to group RAYCASTER_GROUPS[i].
            GuiRaycastServiceData[] guiRaycastServiceData = new GuiRaycastServiceData[RAYCASTER_GROUPS.Length];
            for (int i = 0; i < RAYCASTER_GROUPS.Length; i++)
            {
                scene.Raycasters[i] = Make<GraphicRaycaster>("Canvas" + i);
                guiRaycastServiceData[i] = new GuiRaycastServiceData();
                SceneSerialization.SetField(guiRaycastServiceData[i], "_graphicRaycaster", scene.Raycasters[i]);
                SceneSerialization.SetField(guiRaycastServiceData[i], "_guiRaycastGroup", RAYCASTER_GROUPS[i]);
            }

            scene.EnterMiniGameAnimator = Make<Animator>("EnterMiniGame");
            scene.LeavesAnimator = Make<Animator>("Leaves");
            scene.BlastCamera = Make<Camera>("BlastCamera");
            scene.BlastParticleSystem = Make<ParticleSystem>("BlastParticles");
            scene.StartPopup = Make<EasterMiniGameStartPopupView>("StartPopup");
            scene.EndPopup = Make<EasterMiniGameEndPopupView>("EndPopup");
            // The animator is added to the popup's own GameObject, so it stays inactive with the
            // popup, and it is the animator the popup's _animator field is given below.
            scene.EndPopupAnimator = scene.EndPopup.gameObject.AddComponent<Animator>();
            scene.BalanceText = Make<Text>("BalanceText");
            scene.RewardText = Make<Text>("RewardText");
            SceneSerialization.SetField(scene.EndPopup, "_animator", scene.EndPopupAnimator);
            SceneSerialization.SetField(scene.EndPopup, "_balanceText", scene.BalanceText);
            SceneSerialization.SetField(scene.EndPopup, "_rewardText", scene.RewardText);

            scene.FxManager = Make<MiniGameFxManager>("MiniGameFx");
            SceneSerialization.SetField(scene.FxManager, "_leavesAnimator", scene.LeavesAnimator);
            SceneSerialization.SetField(scene.FxManager, "_enterMiniGameAnimator", scene.EnterMiniGameAnimator);
            SceneSerialization.SetField(scene.FxManager, "_blastCamera", scene.BlastCamera);
            SceneSerialization.SetField(scene.FxManager, "_blastParticleSystem", scene.BlastParticleSystem);
            SceneSerialization.SetField(scene.FxManager, "_blastAnimationTime", 1.5f);
            SceneSerialization.SetField(scene.FxManager, "_startMiniGamePopupView", scene.StartPopup);
            SceneSerialization.SetField(scene.FxManager, "_endMiniGamePopupView", scene.EndPopup);

            scene.Bootstrap = Make<GameBootstrap>("Bootstrap");
            SceneSerialization.SetField(scene.Bootstrap, "_miniGameFxManager", scene.FxManager);
            SceneSerialization.SetField(scene.Bootstrap, "_guiRaycastServiceData", guiRaycastServiceData);

            // The popups and the blast camera stay inactive until the round shows them.
            Component[] activated = { scene.EnterMiniGameAnimator, scene.LeavesAnimator, scene.BlastParticleSystem, scene.BalanceText, scene.RewardText, scene.FxManager, scene.Bootstrap };
            // Raycasters come first and Bootstrap is last in the list, so the bootstrap is
            // switched on after every object it was handed.
            foreach (Component component in scene.Raycasters.Concat(activated))
            {
                component.gameObject.SetActive(true);
            }
            return scene;
        }

        /// <summary>
        /// Deactivating the object before adding T keeps T's Awake from running until Load has
        /// filled its fields; T also needs a parameterless constructor.
        /// </summary>
        private static T Make<T>(string name) where T : Component, new()
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(false);
            return gameObject.AddComponent<T>();
        }
    }
}
