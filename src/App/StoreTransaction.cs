/*
 * Tracks the outcome of one purchase started by Store.Buy. Success or Error marks the transaction
 * complete and records the result. It then fires onSuccess or onError with the item, and
 * afterwards onComplete with the transaction itself.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace App
{
	public class StoreTransaction
	{

		public Action<StoreTransaction> onComplete;
		public Action<StoreItem>     onSuccess;
		public Action<StoreItem, string>     onError;

		public StoreItem item;
		public Product product;

		public bool   isComplete;
		public bool   success;
		public string error;

		public PurchaseFailureReason failureReason;

		public class Errors
		{
			public const string NOT_AVAILABLE = "store_product_not_available";
		}

		public StoreTransaction(StoreItem item)
		{
			this.item = item;
		}

		public void Success()
		{
			isComplete = true;
			success    = true;

			if (onSuccess != null)
			{
				onSuccess(item);
			}

			if (onComplete != null)
			{
				onComplete(this);
			}
		}

		public void Error(string error)
		{
			isComplete  = true;
			success     = false;
			this.error  = error;

			if (onError != null)
			{
				onError(item, error);
			}

			if (onComplete != null)
			{
				onComplete(this);
			}

			Debug.LogError(error);
		}

		/// <summary>
		/// The purchase arguments are not used; this overload is the one Store.ProcessPurchase
		/// calls.
		/// </summary>
		public void Success(PurchaseEventArgs args)
		{
			Success();
		}

		/// <summary>
		/// Keeps the store's failure reason and reports its enum name as the error text.
		/// </summary>
		public void Error(PurchaseFailureReason error)
		{
			failureReason = error;
			
			Error(error.ToString());
		}

	}
}
