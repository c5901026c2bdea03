/*
 * Groups printer tools under one display name, as a named list for binding.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.Core.Models;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

public sealed class PrinterToolGroup
{
    public string Name { get; init; } = "";
    public List<PrinterTool> Items { get; init; } = new();
}
