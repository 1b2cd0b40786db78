/*
 * A lockable button that shows a price; the label is written in Awake and again every time Price
 * is set.
 */
using UnityEngine;

public class PurchaseButton : LockableButton
{
	[SerializeField]
	private UILabel priceLabel;
	[SerializeField]
	private int price = 1;

	public void Awake()
	{
		base.Awake();

		UpdatePriceLabel();
	}

	public int Price
	{
		get { return price; }
		set
		{
			price = value;
			UpdatePriceLabel();
		}
	}

	private void UpdatePriceLabel()
	{
		priceLabel.text = price.ToString();
	}
}
