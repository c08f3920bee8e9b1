/*
 * Requests the update version list for the current client code from the updates API and
 * deserializes it into UpgradeModel items.
 */
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace LoyaltyCard.Sistem
{
    public class UpgradeHelper
    {
        public static async Task<List<UpgradeModel>> GetVerzijaAPI()
        {
            try
            {
                HttpClient httpClient = new HttpClient();
                string url = "http://updates.example/api/tverzijakomitent?aa=" +
                            ParametriTMP.SifraKomitenta;
                HttpResponseMessage response = await httpClient.GetAsync(url);

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<UpgradeModel>>(await response.Content.ReadAsStringAsync());
                }
                // A non-success status yields null rather than an empty list, so callers must
                // check for null; network and JSON errors propagate to the caller.
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
