using Alsanor.Hex4;
using Hex4AI;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the level editor and the AI auto-player.
        /// </summary>
        static void RegisterTools()
        {
            Engine.RegisterPrefab("Prefabs/Editor/EditorUIRoot", BuildEditorUIRoot);
            Engine.RegisterPrefab("Prefabs/Game/GameContainer", BuildGameContainer);
            Engine.RegisterPrefab("Prefabs/AI/AIManager", BuildAIManager);
        }

        /// <summary>
        /// The editor scene's UI root with the editor's screens placed under it, each named after
        /// the prefab id the UI flow (Configuration/ui.json) gives its screen: the level list, the
        /// HUD with the level settings panel and the brush picker, rows and brushes copied from a
        /// hidden model.
        /// </summary>
        static void BuildEditorUIRoot(GameObject go)
        {
            go.tag = "UIRoot";
            go.AddComponent<UnityEngine.Canvas>();
            go.AddComponent<UIRootView>();

            LevelListView list = Child(go, "LevelListView", typeof(LevelListView)).GetComponent<LevelListView>();
            list.content = Child(list.gameObject, "content");
            list.rowModel = Child(list.content, "row", typeof(Text)).GetComponent<Text>();
            list.rowModel.gameObject.SetActive(false);

            EditorHUDView hud = Child(go, "EditorHUDView", typeof(EditorHUDView)).GetComponent<EditorHUDView>();
            hud.content = Child(hud.gameObject, "content");
            hud.brush = Child(hud.content, "brush", typeof(Text)).GetComponent<Text>();
            Child(hud.content, "LevelSettingsView_UGUI", typeof(LevelSettingsView_UGUI));

            SelectBrushView brushes = Child(go, "SelectBrushView", typeof(SelectBrushView)).GetComponent<SelectBrushView>();
            brushes.brushModel = Child(brushes.gameObject, "brush", typeof(Text)).GetComponent<Text>();
            brushes.brushModel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The level as the editor's UI flow creates it: the Game prefab whose root is the flow's
        /// game screen.
        /// </summary>
        static void BuildGameContainer(GameObject go)
        {
            BuildGame(go);
            go.AddComponent<GameContainerView>();
        }

        /// <summary>
        /// The AI scene's auto-player, set in its inspector to play levels 1 to 2 twice each.
        /// </summary>
        static void BuildAIManager(GameObject go)
        {
            AIManager ai = go.AddComponent<AIManager>();
            ai.startLevel = 1;
            ai.endLevel = 2;
            ai.repeatTimes = 2;
        }
    }
}
