/// <summary>
/// What a play service request answered.
/// </summary>
public class AcePlayServiceResult {
}
