using Assets.TowarIO.Scripts.Cards;

public class CardManagementPanel : CardManagementPanelBase
{
	public void ShowCardInfo(CardSelectionListItemRenderer renderer)
	{
		PanelManager.Instance.ShowCardInfoPanel().Card = renderer.Card;
		
		// HACK: unselect card after selection fires, so we can view the information without the item staying selected
		renderer.IsSelected = false;
	}

	public void BuyPacks()
	{
		PanelManager.Instance.ShowBuyCardPacksPanel();
	}

	/// <summary>
	/// The collection view has no selection action, so the item is deselected at once and nothing
	/// is tracked.
	/// </summary>
	public override void SelectCard(CardSelectionListItemRenderer renderer)
	{
		// Unselect the card after single selection as there is no functionality for selecting
		renderer.IsSelected = false;
	}

	public override void DeselectCard(CardSelectionListItemRenderer renderer)
	{
	}
}
