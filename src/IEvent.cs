/// <summary>
/// A game event: EventManager hands it on by its name; the data is whatever its listeners read.
/// </summary>
public interface IEvent
{
	string GetName();
	object GetData();
}

/// <summary>
/// Returning true takes the event, so it goes no further.
/// </summary>
public interface IEventListener
{
	bool HandleEvent(IEvent evt);
}
