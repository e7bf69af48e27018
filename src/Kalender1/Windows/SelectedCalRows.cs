/*
 * Declares callback signatures for calendar rows (CalRowVM): a row's checkbox clicked, and rows
 * added to or removed from the selection, with the arrow, Ctrl and Shift key state and whether the
 * user caused the change. Others cover an Entry dropped onto a row with its drag-drop effects, the
 * cursor leaving a row in a Direction, and a drag starting. All return void, so a handler cannot
 * veto or answer the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Kalender1.Constants;
using Kalender1.Entities;
using Kalender1.Windows.ViewModel;

namespace Kalender1.Windows
{
    /// <summary>
    /// Callback for the Checkbox been clicked 
    /// </summary>
    /// <param name="selCalRow"></param>
    public delegate void CalRowSelectedEH(CalRowVM selCalRow);

    /// <summary>
    /// Callback for when one or more rows has been added or removed from the selection.
    /// <para>Indicates that the arrow up or the arrow down key is pressed</para>
    /// <para>This is usefull then while a drag and drop operation.</para>
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="addedRows"></param>
    /// <param name="removedRows"></param>
    /// <param name="pArrowKeyPressed"></param>
    /// <param name="controlPressed"></param>
    /// <param name="shiftPressed"></param>
    /// <param name="doneByUser"></param>
    public delegate void CalRowsSelectedEH(int idx, List<CalRowVM> addedRows, List<CalRowVM> removedRows, Boolean pArrowKeyPressed, Boolean controlPressed, Boolean shiftPressed, Boolean doneByUser);

    /// <summary>
    /// Callback for when an entry has been dropped onto a row
    /// </summary>
    /// <param name="selCalRow"></param>
    /// <param name="dropEntry"></param>
    /// <param name="dndEffects"></param>
    public delegate void CalRowDroppedEH(CalRowVM selCalRow, Entry dropEntry, DragDropEffects dndEffects);

    /// <summary>
    /// Callback for when the cursor is moved horizontally or vertically out of a row
    /// </summary>
    /// <param name="monthIdx"></param>
    /// <param name="selCalRow"></param>
    /// <param name="direction"></param>
    public delegate void CursorHorvertMoveEH(int monthIdx, CalRowVM selCalRow, Direction direction);

    /// <summary>
    /// Callback for when a drag and drop operation starts on a row
    /// </summary>
    /// <param name="selCalRow"></param>
    /// <param name="eff"></param>
    public delegate void DragNDropStartEH(CalRowVM selCalRow, DragDropEffects eff);

    /// <summary>
    /// Carries only an int index and returns nothing; the signature itself puts no limit on the
    /// index.
    /// </summary>
    public delegate void GroupAcDeactivatedEH(int idx);

    /// <summary>
    /// Passes a group index and then a colour index; swapping them still compiles, because both are
    /// int.
    /// </summary>
    public delegate void GroupColorSelectEH(int groupIdx, int colorIdx);
}
