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
