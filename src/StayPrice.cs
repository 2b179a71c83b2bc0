/*
 * Holds the inn price for the stay dialog and writes it to the child text named Price. GetPrice
 * returns the value after any halving, so the amount charged matches the text shown.
 */
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief 宿泊ダイアログの宿泊料金
//--------------------------------------------------------------------
public class StayPrice : MonoBehaviour
{
	TextMesh	priceText;			//!< 料金を表示するテキスト
	int			price = 0;			//!< 宿泊料金

	//--------------------------------------------------------------------
	//!	@brief 宿泊料金を返す
	//!	@return		int		宿泊料金
	//--------------------------------------------------------------------
	public int GetPrice()
	{
		return price;
	}

	//--------------------------------------------------------------------
	//!	@brief 更新処理前処理
	//!	@return		-
	//--------------------------------------------------------------------
	private void Awake()
	{
		// 子どもにいる料金のテキストを取得する
		Transform findObj = transform.Find("Price");
		priceText = findObj.GetComponent<TextMesh>();
	}

	//--------------------------------------------------------------------
	//!	@brief 宿泊料金を設定して表示する
	//!	@param		(int)	_price		宿泊料金（回復するHP分）
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetPrice(int _price)
	{
		price = _price;

		// 宿代半額のチートが有効なら半額にする
		if(UserDataManager.GetCheat(5))
		{
			// Integer division drops the remainder: 1235 becomes 617.
			price /= 2;
		}

		// The #,0 format groups thousands and shows zero as 0, so 12345 gives 12,345G, using the
		// current culture's separator.
		priceText.text = string.Format("{0:#,0}G", price);
	}
}
