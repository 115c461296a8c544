using System.Collections.Generic;

namespace PelteTo
{
	/// <summary>
	/// Undo for removing objects from the scene: puts them back on the active list.
	/// </summary>
	public class DeleteObjUndo
	{
		public List<string> deletedIDs;
		
		public DeleteObjUndo(List<string> ids)
		{
			deletedIDs = new List<string>(ids);
		}
		
		public void RegisterUndo()
		{
			UndoManager.UndoActionDelegate del = new UndoManager.UndoActionDelegate(UndoAction);
			UndoManager.use.AddUndoAction(del);
		}
		
		public void UndoAction()
		{
			// SetActiveObjectList keeps what is active now; adding the IDs one by one would hide every other object
			SceneObjectController.use.SetActiveObjectList(new List<string>(deletedIDs));
		}
	}
}
