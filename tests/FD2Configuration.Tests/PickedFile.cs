using System.Reflection;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Platform.Storage;

namespace FD2Configuration.Tests;

/// <summary>
/// Stands in for the file pickers on the headless platform: Open and Save answer with the file at
/// <see cref="Path"/>, and the pickers' start folder is left unset.
/// </summary>
public class PickedFile : DispatchProxy, IStorageProviderFactory
{
    public static string Path = "";

    public IStorageProvider CreateProvider(TopLevel topLevel) => Create<IStorageProvider, PickedFile>();

    protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
    {
        "get_Path" => new Uri(Path),
        "OpenFilePickerAsync" => Task.FromResult<IReadOnlyList<IStorageFile>>([Create<IStorageFile, PickedFile>()]),
        "SaveFilePickerAsync" => Task.FromResult<IStorageFile?>(Create<IStorageFile, PickedFile>()),
        "TryGetFolderFromPathAsync" => Task.FromResult<IStorageFolder?>(null),
        _ => throw new NotSupportedException(method.Name)
    };
}
