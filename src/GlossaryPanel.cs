/*
 * Tutorial glossary with two scrolling columns, maze and combat. Each column lists a button for
 * every completed tutorial flagged for the glossary. Clicking a button replays that tutorial by
 * name and hides the calendar panel. When the tutorial reports it is done, the home panel reopens
 * on the calendar pane.
 */
using UnityEngine;

public class GlossaryPanel : UIContainer, IUIHandler
{
    private VerticalScroll _mazeTutorials, _combatTutorials;

    private UITextElement _MazeTutorialsText,_CombatTutorialsText;

    public GlossaryPanel()
    {
    }

    protected override void InitializeElement()
    {
        //creating background
        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/CalendarPanel/AdvLog_Background");
        background.SetToFullScreen(1.0f);
        background.SetCanBeHit(false);
        background.transform.parent = transform;

        //texts:
        _MazeTutorialsText = UITextElement.CreateText("Maze Tutorials", "GRF", 64, -1);
        _CombatTutorialsText = UITextElement.CreateText("Combat Tutorials", "GRF", 64, -1);
        _MazeTutorialsText.SetColor(Color.black);
        _CombatTutorialsText.SetColor(Color.black);
        _MazeTutorialsText.SetRelativeScreenPosition(new Vector2(0.3f, 0.81f),0.1f);
        _CombatTutorialsText.SetRelativeScreenPosition(new Vector2(0.7f, 0.81f), 0.1f);

        //attach texts to the container
        _MazeTutorialsText.transform.parent = transform;
        _CombatTutorialsText.transform.parent = transform;


        // Both columns start empty, are filled by the loop below, and are positioned only
        // afterwards.
        _mazeTutorials = VerticalScroll.CreateScroller(0.025f, 0.5f, true);
        _combatTutorials = VerticalScroll.CreateScroller(0.025f, 0.5f, true);

        _mazeTutorials.transform.parent = transform;
        _combatTutorials.transform.parent = transform;

        //add tutorials:
        for (int i = 0; i < TutorialSystem.GetInstance().GetNumberTutorials(); i++)
        {
            TutorialData data = TutorialSystem.GetInstance().GetTutorialData(i);
            // Tutorials that are not completed, or not flagged for the glossary, get no button.
            // The loop visits every index the tutorial system reports.
            if (data.hasBeenCompleted && data.shouldAddToGlossary)
            {
                UITextButton textB = UITextButton.CreateTextButton(data.displayName, "GRF", 32);
                textB.SetColor(Color.black);
                textB.SetDownColor(Color.blue);
                textB.AddListener(this);
                textB.SetCustomRelativeCollisionBoundary(new Vector2(0.2f, 0.05f), true);
                // The payload is the tutorial's internal name, not its display name, and
                // HandleUIEvent passes it to StartTutorial.
                textB.SetDataToPassAlong(data.tutorialName);
                if (data.isCombatTutorial)
                {
                    _combatTutorials.AddElement(textB);
                    textB.transform.parent = _combatTutorials.transform;
                }
                else
                {
                    _mazeTutorials.AddElement(textB);
                    textB.transform.parent = _mazeTutorials.transform;
                }
            }

        }

        _mazeTutorials.SetRelativeScreenPosition(new Vector2(0.3f, 0.73f), 0.1f);
        _combatTutorials.SetRelativeScreenPosition(new Vector2(0.7f, 0.73f), 0.1f);

    }

    public void Init()
    {

    }

    // Called by Watchers
    public bool HandleUIEvent(UIEvent e)
    {
        if (e.GetEventType() == UIEventType.TutorialDone)
        {
            HomePanel.GetInstance().openWithPane(CalendarPanel.GetInstance());
        }

        if (e.GetEventType() == UIEventType.ButtonClicked)
        {
                        
            // The cast assumes every click comes from a glossary button carrying a string. If
            // StartTutorial returns null, nothing else happens and the calendar stays visible.
            Tutorial tutorial = TutorialSystem.GetInstance().StartTutorial((string)e.GetObject(), true);
            if (tutorial != null)
            {
                CalendarPanel.GetInstance().Hide();
                // Listening to the running tutorial is what lets its TutorialDone event reach the
                // first branch above.
                tutorial.AddListener(this);
            }
        }

        // Returns true for every event, whether or not anything was done.
        return true;
    }

    public static GlossaryPanel CreateGlossary()
    {
        GameObject glossaryPanel = new GameObject("GlossaryPanel");
        GlossaryPanel glossary = glossaryPanel.AddComponent<GlossaryPanel>();
        glossary.Initialize();
        glossary.Show();

        return glossary;
    }
}
