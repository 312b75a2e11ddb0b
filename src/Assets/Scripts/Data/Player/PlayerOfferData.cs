/// <summary>
/// Holds an offer count, a refresh time and a jagged offer table, which only SetData replaces, all
/// three together. The offerData getter returns the stored array itself, not a copy.
/// </summary>
public class PlayerOfferData
{
  private int _offerNum;
  private int _offerRefreshTime;
  private int[][] _offerData;

  public int offerNum
  {
    get
    {
      return this._offerNum;
    }
  }

  public int offerRefreshTime
  {
    get
    {
      return this._offerRefreshTime;
    }
  }

  public int[][] offerData
  {
    get
    {
      return this._offerData;
    }
  }

  public void SetData(int num, int time, int[][] data)
  {
    this._offerNum = num;
    this._offerRefreshTime = time;
    this._offerData = data;
  }
}
