/// <summary>
/// Declares a delegate type for methods taking no arguments and returning nothing.
/// </summary>
public delegate void EventHandlerFunction();
