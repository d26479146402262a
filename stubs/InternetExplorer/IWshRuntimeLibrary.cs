// Stands in for: IWshRuntimeLibrary (Windows Script Host, "Windows Script Host Object Model" COM interop),
// used by 020 CaptureMainForm to read the target of desktop shortcuts (*.lnk). WSH is absent here, so these
// are bare declarations of the members used; reading a shortcut throws NotSupportedException.
using System;

namespace IWshRuntimeLibrary
{
    /// <summary>WScript.Shell（只声明用到的成员）。</summary>
    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    /// <summary>WScript.Shell 对象。这里没有 WSH：读快捷方式时抛出 NotSupportedException。</summary>
    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            throw new NotSupportedException("Windows Script Host is not available");
        }
    }

    /// <summary>快捷方式（只声明用到的成员）。</summary>
    public interface IWshShortcut
    {
        string TargetPath { get; }
    }
}
