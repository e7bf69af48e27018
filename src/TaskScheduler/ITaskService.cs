/*
 * Entry point to the Task Scheduler COM API. Connect must be called before GetFolder or NewTask.
 * Its four optional arguments choose server, user, domain and password; when they are left out,
 * the local machine and the current user are used. The flags argument of NewTask is reserved and
 * passed as 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace TaskScheduler
{
    [ComImport, DefaultMember("TargetServer"), Guid("2FABA4C7-4DA9-4013-9697-20CC3FD40F85"), TypeIdentifier]
    public interface ITaskService
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITaskFolder GetFolder([In, MarshalAs(UnmanagedType.BStr)] string Path);

        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITaskDefinition NewTask([In] uint flags);

        [DispId(4)]
        void Connect([Optional, MarshalAs(UnmanagedType.Struct), In] object serverName, [Optional, MarshalAs(UnmanagedType.Struct), In] object user, [Optional, MarshalAs(UnmanagedType.Struct), In] object domain, [Optional, MarshalAs(UnmanagedType.Struct), In] object password);
    }
}
