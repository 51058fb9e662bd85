// Stand-in for the store billing services (Google Play / T store): no store on this machine, nothing is ever paid.
using UnityEngine;

public static class BillingManager
{
    public enum eBillingManager_Type
    {
        None,
        BillingManager_Google,
        BillingManager_TStore
    }

    /// The store in use; None here, so no purchase is consumed or paid.
    public static eBillingManager_Type eBillingType = eBillingManager_Type.None;

    /// Receipt the store gives for the next purchase; null (the default) means unpaid. Only a test sets it.
    public static string s_nextReceipt;

    /// Buys a store product: the store's receipt, or null when it was not paid.
    public static string Purchase(string productId)
    {
        string receipt = s_nextReceipt;
        s_nextReceipt = null;
        Debug.Log("[Billing] purchase " + productId + (receipt == null ? ": not paid" : ": paid"));
        return receipt;
    }
}

public class BillingManager_Google : MonoBehaviour
{
    public static BillingManager_Google Instance { get; private set; }

    /// Product of an unfinished purchase waiting to be consumed.
    public string m_RecoveryItem;

    private void Awake()
    {
        Instance = this;
    }

    public void ConsumeProduct(string productId)
    {
        Debug.Log("[Billing Google] consume " + productId);
        m_RecoveryItem = null;
    }

    public void ConsumeProduct()
    {
        ConsumeProduct(m_RecoveryItem);
    }
}

public class BillingManager_TStore : MonoBehaviour
{
    public static BillingManager_TStore Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void ClearData()
    {
        Debug.Log("[Billing TStore] clear purchase data");
    }
}
