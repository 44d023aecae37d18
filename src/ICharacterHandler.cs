/// <summary>
/// Receiver of character events, with an Init hook and a bool-returning handler.
/// </summary>
public interface ICharacterHandler {
	void Init();
	bool HandleCharacterEvent(CharacterEvent e);
}
