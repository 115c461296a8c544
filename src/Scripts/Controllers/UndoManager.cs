/*
 * Runs undo actions last in, first out. AddUndoAction pushes a delegate and posts
 * "NewUndoActionAdded", Undo pops the newest one and runs it, and ClearUndoStack drops them all
 * without running them or posting anything.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelteTo
{
	/// <summary>
	/// Keeps the stack of undo actions. Undo pops the last one and runs it.
	/// </summary>
	public class UndoManager : Controller
	{
		public delegate void UndoActionDelegate();

		static UndoManager _use;
		public static UndoManager use
		{
			get
			{
				if (!_use)
				{
					if (rootGO == null)
						return null;
					_use = rootGO.AddComponent<UndoManager>();
				}
				return _use;
			}
		}

		private Stack<UndoActionDelegate> undoStack = new Stack<UndoActionDelegate>();

		public int undoCount
		{
			get { return undoStack.Count; }
		}

		public void AddUndoAction(UndoActionDelegate action)
		{
			undoStack.Push(action);
			NotificationCenter.DefaultCenter().PostNotification(this, "NewUndoActionAdded");
		}

		public void Undo()
		{
			if (undoStack.Count == 0)
				return;
			// The action is popped before it runs, so an action that adds a new undo puts it on
			// top rather than having it popped in its place.
			undoStack.Pop()();
		}

		public void ClearUndoStack()
		{
			undoStack.Clear();
		}
	}
}
