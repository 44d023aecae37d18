/*
 * Builds a full-screen summary over the maze view showing the current maze's name, the gold and XP
 * gathered so far, and an icon for each found item. CreateMazeInfoPanel instantiates the prefab,
 * initializes it and shows it. InitializeElement reads the values once from GameManager and
 * MazeSystem, and nothing here refreshes them afterwards.
 */
using UnityEngine;

[AddComponentMenu("UI/Maze Info Panel")]
public class MazeInfoPanel : UIContainer
{
    public static MazeInfoPanel CreateMazeInfoPanel()
    {
        var gameobject = (GameObject)Instantiate(AssetLoader.Load("UI/MazeInfoPanel", typeof(GameObject)));
        var infopanel = gameobject.GetComponent<MazeInfoPanel>();
        infopanel.Initialize();
        infopanel.Show();
        return infopanel;
    }

    protected override void InitializeElement()
    {
        var background = UI3DIcon.Create3DIcon("UITextures/MiniMap Overlay");
        background.SetToFullScreen(8.0f, true, false);

        var info = GameManager.GetCurrentMaze();
        // Falls back to "Noname" when no current maze is set.
        string name = "Noname";
        if ( info != null )  name = info.GetMazeName();

        var titleText = UITextElement.CreateText(name, "GRF", 62, -1);
        titleText.SetColor(Color.black);
        titleText.SetAlignment(TextAnchor.LowerLeft, TextAlignment.Left);
        // The y position works out to 0.82 - 0.64 = 0.18.
        titleText.SetRelativeScreenPosition(new Vector2(0.01f, 0.82f - 0.64f), 2);

        var goldIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootGold");
        goldIcon.SetPixelDimensions(128, 128);
        goldIcon.SetRelativeScreenPosition(new Vector2(0.95f, 0.8f), 0.2f);
        
        // Gold and XP are converted to text once, at build time.
        var goldDisplay = UITextElement.CreateText(string.Empty + MazeSystem.GetInstance ().goldCollected, "GRF", 32, -1);
        goldDisplay.SetColor(Color.black);
        goldDisplay.SetRelativeScreenPosition(new Vector2(0.95f, 0.75f), 0.2f);

        var xpIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootXP");
        xpIcon.SetPixelDimensions(128, 128);
        xpIcon.SetRelativeScreenPosition(new Vector2(0.95f, 0.65f), 0.2f);

        var xpDisplay = UITextElement.CreateText(string.Empty + MazeSystem.GetInstance ().xpGained, "GRF", 32, -1);
        xpDisplay.SetColor(Color.black);
        xpDisplay.SetRelativeScreenPosition(new Vector2(0.95f, 0.6f), 0.2f);

        float runningOffset = 0.0f;
        bool hasItems = false;
        // Item icons stack down the right edge 0.1 apart, under the "Loot" label at 0.55: the
        // first at y 0.48, then 0.38, 0.28 and so on. Each item's icon path comes from its
        // MountableData component.
        foreach ( var item in MazeSystem.GetInstance()._foundItems )
        {
            hasItems = true;
            var data = item.gameObject.GetComponent<MountableData>();
            var itemicon = UI3DIcon.Create3DIcon(data._icon);
            itemicon.SetPixelDimensions(128, 128);
            itemicon.SetRelativeScreenPosition(new Vector2(0.95f, 0.48f - runningOffset), 0.2f);
            itemicon.gameObject.transform.parent = this.transform;

            runningOffset += 0.1f;
        }

        // The Loot label appears only when at least one item was found.
        if ( hasItems )
        {
            var lootText = UITextElement.CreateText("Loot", "GRF", 35, -1);
            lootText.SetColor(Color.black);
            lootText.SetRelativeScreenPosition(new Vector2(0.95f, 0.55f), 0.2f);
            lootText.gameObject.transform.parent = this.transform;
        }

        // The item icons and label were parented as they were created; the remaining elements are
        // attached here.
        goldDisplay.gameObject.transform.parent = this.transform;
        xpDisplay.gameObject.transform.parent = this.transform;
        background.gameObject.transform.parent = this.transform;
        titleText.gameObject.transform.parent = this.transform;
		goldIcon.gameObject.transform.parent = this.transform;
		xpIcon.gameObject.transform.parent = this.transform;

    }
}
