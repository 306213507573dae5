/// <summary>
/// Two states: NotReceived is 0 and Received is 1.
/// </summary>
public enum FacebookEventReceiveState
{
	NotReceived,
	Received,
}
