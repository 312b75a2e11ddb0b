/*
 * Describes one market listing with a per-unit price and a quantity, deriving the total price and
 * the end date on each read.
 */
using System;
public class MarketData
{
	private int _id;
	private int _goodsId;
	private int _num;
	private int _singlePrice;
	private int _endTime;

	public MarketData (int id,int goodsId,int num,int singlePrice,int endTime)
	{
		_id = id;
		_goodsId = goodsId;
		_num = num;
		_singlePrice = singlePrice;
		_endTime = endTime;
	}
	
	public int serverId {
		get {
			return _id;
		}
	}

	public int goodsId {
		get {
			return _goodsId;
		}
	}

	public int num {
		get {
			return _num;
		}
	}

	public int singlePrice {
		get {
			return _singlePrice;
		}
	}

	/// <summary>
	/// Computed on each read; for example, a price of 25 and num 4 give 100.
	/// </summary>
	public int sumPrice {
		get {
			return _singlePrice * _num;
		}
	}
	
	public DateTime endTime {
		get {
			return DateUtil.ConvertIntDateTime (_endTime);
		}
	}
}
