/// <summary>
/// What a play service request answered.
/// </summary>
public class AcePlayServiceResult {
	public bool IsSucceeded;
	public string Error;

	public AcePlayServiceResult(bool succeeded, string error) {
		IsSucceeded = succeeded;
		Error = error;
	}
}
