namespace GalvoTor.Core.Models;

/// <summary>One printer tool of a PrinterToolGroup; no screen lists them yet.</summary>
public sealed class PrinterTool;
