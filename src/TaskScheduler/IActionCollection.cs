/*
 * Task Scheduler action collection as a COM interface; it is enumerable, and Create adds a new
 * action of the given type and returns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    [ComImport, TypeIdentifier, Guid("02820E19-7B98-4ED2-B2E8-FDCCCEFF619B"), DefaultMember("Item")]
    public interface IActionCollection : IEnumerable
    {
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAction Create([In] _TASK_ACTION_TYPE Type);
    }
}
