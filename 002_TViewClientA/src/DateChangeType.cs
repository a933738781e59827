namespace TViewClient_A
{
  /// <summary>
  /// Numbering starts at 1, so default(DateChangeType) matches no member.
  /// </summary>
  public enum DateChangeType
  {
    Lastweek = 1,
    LastMonth = 2,
    LastCalendarMonth = 3
  }


}
