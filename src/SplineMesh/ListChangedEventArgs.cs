using UnityEngine;

namespace SplineMesh {
	/// <summary>
	/// Handler for list change events, carrying the change in its argument type.
	/// </summary>
	public delegate void ListChangeHandler<T2>(object sender, ListChangedEventArgs<T2> args);

	/// <summary>
	/// Types of change.
	/// </summary>
	public enum ListChangeType {
		/// <summary>
		/// The value names are used as given, including the lowercase clear.
		/// </summary>
		Add,
		Insert,
		Remove,
		clear
	}
}
