namespace GalvoTor.Core.Services;

/// <summary>A file that carries the Zone.Identifier stream (downloaded, so Windows blocks it).</summary>
public sealed record BlockedFileInfo(string FullPath, string Name, string Directory, long SizeBytes);
