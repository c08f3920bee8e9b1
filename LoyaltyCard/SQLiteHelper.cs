/*
 * Wraps one async SQLite connection over four tables, all created at construction. DodajParametar,
 * DodajLogin and DodajKomitenta clear their table before inserting, so each of those tables ends
 * with the passed row as its only row. Registrations keep accumulating instead. The get methods
 * return whole tables as lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SQLite;
using Acr.UserDialogs;
using LoyaltyCard.Model;
using Xamarin.CommunityToolkit.Helpers;

namespace LoyaltyCard
{
    public class SQLiteHelper
    {

        readonly SQLiteAsyncConnection db;
        public SQLiteHelper(string dbPath) {
            // Ticks storage keeps DateTime fields as integer tick counts rather than as text.
            db = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: true);
            // Construction blocks until all four tables exist, so every later call can rely on
            // them. CreateTableAsync leaves an existing table and its rows in place.
            db.CreateTableAsync<tbl_Parametri>().Wait();
            db.CreateTableAsync<tbl_Registracija>().Wait();
            db.CreateTableAsync<tbl_Komitent>().Wait();
            db.CreateTableAsync<tbl_Login>().Wait();


        }


        public Task<int> DodajParametar(tbl_Parametri par)
        {
            // Reads the whole table just to test whether it is empty. Either branch ends with only
            // the new row stored.
            if (db.Table<tbl_Parametri>().ToListAsync().Result.Count == 0)
            {
                return db.InsertAsync(par);
            }
            else {
                // Waiting makes sure the delete finishes before the insert is queued.
                db.DeleteAllAsync<tbl_Parametri>().Wait();
                return db.InsertAsync(par);
            }
        }

        public Task<int> DodajLogin(tbl_Login log)
        {
            if (db.Table<tbl_Login>().ToListAsync().Result.Count == 0)
            {
                return db.InsertAsync(log);
            }
            else
            {
                db.DeleteAllAsync<tbl_Login>().Wait();
                return db.InsertAsync(log);
            }
        }

        public Task<int> DodajKomitenta(tbl_Komitent kom)
        {
            if (db.Table<tbl_Komitent>().ToListAsync().Result.Count == 0)
            {
                return db.InsertAsync(kom);
            }
            else
            {
                db.DeleteAllAsync<tbl_Komitent>().Wait();
                return db.InsertAsync(kom);
            }
        }

        public Task<List<tbl_Komitent>> getKomitenti()
        {
            return db.Table<tbl_Komitent>().ToListAsync();
        }

        public Task<List<tbl_Parametri>> getParametri()
        {
            return db.Table<tbl_Parametri>().ToListAsync();
        }

        public Task<List<tbl_Login>> getLogin()
        {
            return db.Table<tbl_Login>().ToListAsync();
        }

        public Task<int> DodajRegistraciju(tbl_Registracija reg)
        {
            // Nothing is cleared first, so each call adds another registration row.
            return db.InsertAsync(reg);
        }

        public Task<int> DeleteAllItems<T>()
        {
            return db.DeleteAllAsync<tbl_Parametri>();
        }

        public Task<int> DeleteLogin<T>()
        {
            return db.DeleteAllAsync<tbl_Login>();
        }



    }


}
