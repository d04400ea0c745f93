/*
 * Read-only description of an in-app purchase item; the constructor sets identifier, name,
 * description and price text and never sets Purchased, so it keeps its default false.
 */
namespace WaveEngine.Common.Guide
{
	public class PurchasableItem
	{
		#region Properties

		public string InAppID { get; private set; } 
		public string Name { get; private set; }
		public string Description { get; private set; } 
		public string FormattedPrice { get; private set; }
		public bool Purchased { get; private set; }
		#endregion

		#region Public methods

		public PurchasableItem(string id, string name, string description, string formattedPrice)
		{
			this.InAppID = id;
			this.Name = name;
			this.Description = description;
			this.FormattedPrice = formattedPrice;
		}
		#endregion
	}
}
