/*
 * Event types passed through EventManager. Each names itself by its runtime type, which for these
 * global-namespace classes is the plain class name that CGameData compares against. Each returns
 * its payload from GetData.
 */
using UnityEngine;

/// <summary>
/// CGolfEvent a template class for events in the driving range
/// </summary>

public class CGolfEvent : IEvent
{
    public CGolfEvent() : base()
    {

    }

    string IEvent.GetName()
    {
        return this.GetType().ToString();
    }

    object IEvent.GetData()
    {
        // Returns fixed text as the payload.
        return "CGolfEvent Data goes here!";
    }
}

public class EventTargetHit : IEvent
{
    public EventTargetHit() : base() { }

    string IEvent.GetName()
    {
        return this.GetType().ToString();
    }

    object IEvent.GetData()
    {
        return "hit a target";
    }
}

/// <summary>
/// EventCreateDialogBox.
/// </summary>
public class EventCreateDialogBox : IEvent
{
    string text;

    public EventCreateDialogBox(string txt) : base() { this.text = txt; }

    string IEvent.GetName() { return this.GetType().ToString(); }

    object IEvent.GetData() { return this.text; }
}

/// <summary>
/// EventTutorial.
/// </summary>
public class EventTutorial : IEvent
{
    public int tutorialNum;

    /// <summary>
    /// -1, the default, marks that no tutorial is set; CGameData ignores it and isTutorialSet
    /// reports false.
    /// </summary>
    public EventTutorial(int tut = -1) : base() { tutorialNum = tut; }

    string IEvent.GetName()
    {
        return this.GetType().ToString();
    }

    object IEvent.GetData()
    {
        return tutorialNum;
    }

    public void setTutorial(int num)
    {
        tutorialNum = num;
    }

    public bool isTutorialSet()
    {
        if (tutorialNum == -1) return false;

        return true;
    }
}

/// <summary>
/// EventAchievement.
/// </summary>
public class EventAchievement : IEvent
{
    private string saveString;

    /// <summary>
    /// Comma-separated text whose first field CGameData uses as the PlayerPrefs key.
    /// </summary>
    public EventAchievement(string save) : base() { saveString = save; }

    string IEvent.GetName() { return this.GetType().ToString(); }

    object IEvent.GetData() { return saveString; }
}
