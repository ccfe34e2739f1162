/*
 * Plain data holder for one store product's localized price, price text, title, description and
 * currency code.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using Patterns.Unity;

namespace Belravio
{
    public class IAPMetadata
    {
        public decimal LocalizedPrice;
        public string LocalizedPriceString;
        public string LocalizedTitle;
        public string LocalizedDescription;
        public string CurrencyCode;
    }
}
