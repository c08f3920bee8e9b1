/*
 * Fetches the shop's discounted-product list over HTTP, deserializes the JSON into AkcijaProduct
 * objects and strips HTML from each short description. GetAkcijaProductsAsync runs the whole
 * request on the thread pool and turns a failure, a non-success status or an empty payload into an
 * empty list, so callers get a list instead of an exception or null.
 */
using LoyaltyCard.Klase; // Dodajte ovaj using za funkcije
using LoyaltyCard.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace LoyaltyCard.Servisi
{
    public class ApiService
    {
        public static string apiUrl = "https://shop.example/wp-json/shop/v3/akcija-products";

        public async Task<List<AkcijaProduct>> GetAkcijaProductsAsync()
        {
            return await Task.Run(async () =>
            {
                try
                {
                    var handler = new HttpClientHandler();

                    using (var client = new HttpClient(handler)
                    {
                        Timeout = TimeSpan.FromSeconds(5000) // Povećajte timeout
                    })
                    {
                        var response = await client.GetAsync("https://shop.example/wp-json/shop/v3/akcija-products");

                        if (!response.IsSuccessStatusCode)
                        {
                            // This exception is caught by the outer catch below, so a non-success
                            // status also ends as an empty list for the caller.
                            throw new HttpRequestException($"API Error: {response.StatusCode}");
                        }

                        var json = await response.Content.ReadAsStringAsync();

                        // Provjera praznog odgovora
                        if (string.IsNullOrWhiteSpace(json) || json == "[]" || json == "{}")
                        {
                            return new List<AkcijaProduct>(); // Vraćamo praznu listu
                        }

                        // A body of "null" passes the check above but deserializes to null, which
                        // the next check handles.
                        var products = JsonConvert.DeserializeObject<List<AkcijaProduct>>(json);

                        // Provjera deserijalizacije
                        if (products == null || !products.Any())
                        {
                            return new List<AkcijaProduct>(); // Vraćamo praznu listu
                        }

                        // Čišćenje HTML-a iz ShortDescription
                        foreach (var product in products)
                        {
                            // Each product is cleaned before returning, so callers only see
                            // descriptions that have gone through RemoveHtmlTags.
                            product.ShortDescription = Funkcije.RemoveHtmlTags(product.ShortDescription);
                        }

                        return products;
                    }
                }
                catch (Exception)
                {
                    // Timeouts, the status error above and malformed JSON all land here, which
                    // makes a failed call look the same as having no products.
                    return new List<AkcijaProduct>(); // U slučaju greške vraćamo praznu listu
                }
            }).ConfigureAwait(false); // Dodaj ConfigureAwait(false) za bolje performanse
        }
    }
}
