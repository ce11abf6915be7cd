/// <summary>
/// The table of a table set (or a table placed on its own). Chairs join it through
/// ChairController.AttachToTable; its state lists them.
/// </summary>
public class TableController : MapObjectController {

	#region States and references

	public TableState State {
		get { return (TableState)state; }
		set { base.State = value; }
	}

	#endregion

	/// <summary>
	/// The table set the table belongs to, or null for a table on its own.
	/// </summary>
	public TableSetController TableSet { get; set; }

}
