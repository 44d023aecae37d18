// Stand-in for the PlayHaven ad SDK (not the SDK): see README.
namespace PlayHaven
{
	public class Purchase { }
}
