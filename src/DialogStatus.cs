// CommonDialog.SetStatus; 0 is the status a new dialog has.
public enum DialogStatus
{
	TYPE_NONE	= 0,
}
