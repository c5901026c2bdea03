namespace GalvoTor.Tests;

/// <summary>One wiring check per view (see ViewWiring).</summary>
public class ViewTests
{
}
