// Stand-in for the Unity engine (not the engine): lets the Player (the engine's host) and the tests drive it.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Player")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
