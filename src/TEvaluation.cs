/// <summary>
/// Evaluation results; PASS is zero, so an unset value reads PASS, not NOT_EVALUATED.
/// </summary>
public enum TEvaluation{
	NOT_EVALUATED = 2,
	PASS = 0,
	FAIL = 1,
    EXCELENT = 3 
}
