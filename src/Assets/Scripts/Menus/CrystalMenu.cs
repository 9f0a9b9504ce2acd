/*
 * Crystal shop screen. Five buy handlers each pass a fixed product sku to BuyConfirmation, which
 * stores it and buys straight away: it hides the menu, then calls the shopper found in Start. Show
 * and Start fill the amount and price labels from the shopper, then refresh the owned crystal
 * count and replay the header tween. Start must run before Show or a purchase, because both use
 * the shopper it looks up.
 */
using System;
using UnityEngine;

public class CrystalMenu : AceMenu
{
    enum Text
    {
        TotalCrystals,
    }
    
    public YesNoMenu m_YesNoMenu;
    public UIAnchor m_Anchor = null;
    public AceMenuItemText[] m_PriceTexts;
    public AceMenuItemText[] m_AmountTexts;
    public TweenPosition m_HeaderTextTween = null;
   
    
    private AceMenuItemText TotalCrystalsText { get { return m_TextItems[(int)Text.TotalCrystals]; } }
    private EpicDragonsStoreShopper m_CrystalShopper;
    /// <summary>
    /// Sku of the pack being bought. It is set just before Buy reads it.
    /// </summary>
    private string m_CrystalPackSku = String.Empty;

    private void BuyButtonPressed00()
    {        
        BuyConfirmation("crystal_purchase_01");                    
    }
    
    private void BuyButtonPressed01()
    {
        BuyConfirmation("crystal_purchase_02");      
    }
     
    private void BuyButtonPressed02()
    {
        BuyConfirmation("crystal_purchase_03");                     
    }
    
    private void BuyButtonPressed03()
    {
        BuyConfirmation("crystal_purchase_04");                      
    }
    
    private void BuyButtonPressed04()
    {
        BuyConfirmation("crystal_purchase_05");                     
    }
    
    private void Start()
    {
        // The price and amount labels filled below depend on this lookup succeeding.
        m_CrystalShopper = FindObjectOfType<EpicDragonsStoreShopper>();
        UpdateText();
    }
    
    private void BuyConfirmation(string sku)
    {
        m_CrystalPackSku = sku;
        
        Buy();
    }
    
    private void Buy()
    {
        Hide();
        m_CrystalShopper.PurchaseCrystals(m_CrystalPackSku);
    }       

    public override void Hide()
    {
        // Showing and hiding toggle the anchor's object rather than this one. Hiding also rewinds
        // the header tween so the next show can play it again.
        m_Anchor.gameObject.SetActive(false);
        m_HeaderTextTween.Reset();
    }

    public override void Show()
    {
        m_Anchor.gameObject.SetActive(true);
        UpdateText();
    }

    private void UpdateText()
    {
        int baseAmount = m_CrystalShopper.GetAmountGivenFromProduct("crystal_purchase_01");
        SetAmountGivenText(m_AmountTexts[0], "crystal_purchase_01", baseAmount);
        SetAmountGivenText(m_AmountTexts[1], "crystal_purchase_02", baseAmount);
        SetAmountGivenText(m_AmountTexts[2], "crystal_purchase_03", baseAmount);
        SetAmountGivenText(m_AmountTexts[3], "crystal_purchase_04", baseAmount);
        SetAmountGivenText(m_AmountTexts[4], "crystal_purchase_05", baseAmount);
 
        // Prices get a dollar sign and two decimals, for example 4.99 becomes "$4.99".
        m_PriceTexts[0].Text = "$" + m_CrystalShopper.GetProductPrice("crystal_purchase_01").ToString("f2");
        m_PriceTexts[1].Text = "$" + m_CrystalShopper.GetProductPrice("crystal_purchase_02").ToString("f2");
        m_PriceTexts[2].Text = "$" + m_CrystalShopper.GetProductPrice("crystal_purchase_03").ToString("f2");
        m_PriceTexts[3].Text = "$" + m_CrystalShopper.GetProductPrice("crystal_purchase_04").ToString("f2");
        m_PriceTexts[4].Text = "$" + m_CrystalShopper.GetProductPrice("crystal_purchase_05").ToString("f2");
        
        UpdateCrystalText();
    }   
    
    public void UpdateCrystalText()
    {
        // The count is read from PersistentData on each call, and the header tween plays forward
        // every time.
        TotalCrystalsText.Text = PersistentData.Get().NumCrystals.ToString();
        m_HeaderTextTween.Play(true);
    }
    
    private void SetAmountGivenText(AceMenuItemText text, string sku, int baseAmount)
    {
        int amount = m_CrystalShopper.GetAmountGivenFromProduct(sku);
        float bonus = ((float)amount / (float)baseAmount) - 1.0f;
        text.Text = string.Format("{0}", amount, bonus.ToString("f2"));
    }
}
