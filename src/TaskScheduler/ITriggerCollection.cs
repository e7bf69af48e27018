/*
 * Trigger collection of a task from the Task Scheduler COM API; Create adds a trigger of the given
 * type and returns it for configuring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    [ComImport, DefaultMember("Item"), Guid("85DF5081-1B24-4F32-878A-D9D14DF4CB77"), TypeIdentifier]
    public interface ITriggerCollection : IEnumerable
    {
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITrigger Create([In] _TASK_TRIGGER_TYPE2 Type);
    }
}
