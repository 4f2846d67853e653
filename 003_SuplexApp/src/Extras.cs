/*
 * Defines an expand, collapse or invert choice and the contract that editor controls share for
 * saving, cancelling and holding a source object.
 */
using System;
using System.Windows;
using Suplex.Forms;

namespace SuplexApp
{
	public enum ExpandCollapse
	{
		Expand,
		Collapse,
		Invert
	}

	internal interface IEditorControl
	{
		event EventHandler SavedChanges;
		event EventHandler CancelledChanges;
		bool SaveChanges();
		IObjectModel SourceObject { get; set; }
	}

	/// <summary>
	/// Adds a typed data-context setter to the same contract.
	/// </summary>
	internal interface IEditorControl<T> : IEditorControl
	{
		void SetDataContext(T dataContext);
	}
}
