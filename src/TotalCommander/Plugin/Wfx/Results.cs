/*
 * Names the numeric codes exchanged with Total Commander: results of file, execute and icon calls,
 * and bit flags for icon extraction and copy requests, which may be combined.
 */
using System;

namespace TotalCommander.Plugin.Wfx
{
    // The values are those of Total Commander's wfx header.

    public enum FileOperationResult
    {
        OK = 0,
        ReadError = 3,
        NotSupported = 6
    }

    public enum ExecuteResult
    {
        OK = 0,
        Error = 1,
        YourSelf = -1
    }

    public enum CustomIconResult
    {
        UseDefault = 0,
        Extracted = 1
    }

    [Flags]
    public enum CustomIconFlags
    {
        Small = 1,
        Background = 2
    }

    [Flags]
    public enum CopyFlags
    {
        Overwrite = 1,
        Resume = 2,
        Move = 4
    }
}
