using UnityEngine;
 
/// <summary>
/// Static holder for nested enums; in labelTypes None is 0 and Values_Percents is 7.
/// </summary>
public static class WMG_Enums { 
  // Graph Label Types. Used mainly for specific graph types.
  public enum labelTypes {None, Labels_Only, Labels_Percents, Labels_Values, Labels_Values_Percents, Values_Only, Percents_Only, Values_Percents};
}
