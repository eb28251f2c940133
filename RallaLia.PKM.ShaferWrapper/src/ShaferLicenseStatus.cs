/*
 * Names the integer product license states, where 1 and 2 are the positive states, 0 is
 * undetermined and every other state is negative, then adds five SHAFER_ names that reuse existing
 * values instead of defining new ones.
 */
namespace RallaLia.PKM.ShaferWrapper {
    public enum ShaferLicenseStatus {
        [System.ComponentModel.Description("Undetermined")]
        PROD_UNDETERMINED = 0,
        [System.ComponentModel.Description("Authorized")]
        PROD_AUTHORIZED = 1,
        [System.ComponentModel.Description("InTrial")]
        PROD_INTRIAL = 2,
        [System.ComponentModel.Description("Product has expired")]
        PROD_PRODEXPIRED = -1,
        [System.ComponentModel.Description("Backtime Counter Tripped")]
        PROD_BTCOUNTER = -2,
        [System.ComponentModel.Description("Feature not Authorised")]
        PROD_FAETURESWICHEDOFF = -3,
        [System.ComponentModel.Description("Feature/Product not Found")]
        PROD_PRODFEATNOTFOUND = -4,
        [System.ComponentModel.Description("Invalid license")]
        PROD_INVALIDLICENSE = -5,
        [System.ComponentModel.Description("License returned to server")]
        PROD_LICENSERETURNED = -6,
        [System.ComponentModel.Description("Product is InActive")]
        PROD_PRODINACTIVE = -110,
        [System.ComponentModel.Description("Invalid Trial Period")]
        PROD_INVALIDTRIAL = -111,
        [System.ComponentModel.Description("ComputerID has already been activated")]
        PROD_COMPUTERIDALREADYACTIVE = -112,
        [System.ComponentModel.Description("Trial Expired")]
        PROD_EXPIRED = -113,
        [System.ComponentModel.Description("LicenseCode is inactive")]
        PROD_LCINACTIVE = -114,
        [System.ComponentModel.Description("Number of Allowed Activations Exceeded")]
        PROD_NOT_AUTHORIZED = -115,
        [System.ComponentModel.Description("Subscription has expired")]
        PROD_SUBSCRIPTIONEXPIRED = -116,
        /// <summary>
        /// The names the licensing part (023) reads the status by, each with the value it means.
        /// </summary>
        SHAFER_VALID = PROD_AUTHORIZED,
        /// <summary>
        /// Each alias has the same value as its PROD_ member, so the two compare equal and a switch
        /// cannot use both as case labels. ToString or Enum.GetName may return either name, so a
        /// Description looked up through that name can be missing.
        /// </summary>
        SHAFER_RETAIL = PROD_INTRIAL,
        SHAFER_NOT_ACTIVATED = PROD_PRODINACTIVE,
        SHAFER_NOT_FOUND = PROD_PRODFEATNOTFOUND,
        SHAFER_EXPIRED_SUBSCRIPTION = PROD_SUBSCRIPTIONEXPIRED
    }
}
