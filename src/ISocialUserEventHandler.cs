/// <summary>
/// Receiver of social user events; it has a single bool-returning handler and no Init.
/// </summary>
public interface ISocialUserEventHandler {
	bool HandleUserEvent(SocialUserEvent e);
}
