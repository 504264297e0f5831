/*
 * A SQLite-net connection that also serves as the app's ISqlDatabase. It offers typed reads by Id,
 * raw and parameterised queries, predicate searches, saves, inserts and deletes. Each of these
 * data methods runs under one static lock, so calls are serialized across threads and across all
 * instances. Save chooses between insert and update by whether the Id is zero, and InsertExisting
 * chooses by whether a row with that Id exists. ReInitialise closes this connection and returns a
 * new one for another file, so callers must switch to the returned object.
 */
using Reach.ElvoVia.Contracts.Repos;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Reach.ElvoVia.Android.Repos.SQLite
{
    public class SQLiteDatabase : SQLiteConnection, Reach.ElvoVia.Contracts.Repos.ISqlDatabase, IDisposable
    {
        /// <summary>
        /// Static, so two SQLiteDatabase instances still never run their locked operations at the
        /// same time.
        /// </summary>
        private static readonly object synObj = new object();

        /// <summary>
        /// With storeDateTimeAsTicks false, SQLite-net stores DateTime columns as text rather than
        /// as tick counts.
        /// </summary>
        public SQLiteDatabase(string path) : base(path, storeDateTimeAsTicks: false)
        { }

        public T Get<T>(int id)
        where T : IModelObject, new()
        {
            lock (synObj)
            {
                // Returns null for a missing row when T is a reference type, because
                // FirstOrDefault finds nothing.
                return this.Table<T>().FirstOrDefault(x => x.Id == id);
            }
        }

        public List<T> GetByQueryString<T>(string sqlQuery)
            where T : IDeviceModelObject, new()
        {
            lock (synObj)
            {
                return this.Query<T>(sqlQuery);
            }
        }

        public List<T> GetByQueryString<T>(string sqlQuery, params object[] parameters)
            where T : IDeviceModelObject, new()
        {
            lock (synObj)
            {
                return this.Query<T>(sqlQuery, parameters);
            }
        }

        public IEnumerable<T> FindMany<T>(Expression<Func<T, bool>> predicate)
            where T : new()
        {
            lock (synObj)
            {
                // ToList runs the query while the lock is held; returning the lazy query would run
                // it later, outside the lock.
                return this.Table<T>().Where(predicate).ToList();
            }
        }

        public int Save<T>(T item)
        where T : IModelObject
        {
            lock (synObj)
            {
                int retVal = 0;
                // Id 0 means the item is not stored yet. An item with Id 7 goes to Update whether
                // or not row 7 exists; InsertExisting handles preset Ids by checking for the row
                // first.
                if (item.Id != 0)
                {
                    Update(item);
                    retVal = item.Id;
                }
                else
                {
                    // Insert sets the new row's Id on the item.
                    Insert(item);
                    retVal = item.Id;
                }
                return retVal;
            }
        }

        public int InsertExisting<T>(T item)
        where T : class, IModelObject, new()
        {
            // Chooses by whether a row with this Id exists, so an item with a preset Id is
            // inserted rather than updated. The check and the write hold one lock, so two threads
            // cannot both insert the same new Id.
            lock (synObj)
            {
                // Get takes the same lock again, which a Monitor allows on the thread that already
                // holds it.
                if (this.Get<T>(item.Id) != null)
                {
                    // Unlike Save, this returns what Update or Insert returns, the affected-row
                    // count, not the item's Id.
                    return Update(item);
                }
                else
                {
                    return Insert(item);
                }
            }
        }

        public int Delete<T>(int id)
        where T : IModelObject, new()
        {
            lock (synObj)
            {
                // Boxing to object makes the call bind to SQLite-net's Delete<T>(object
                // primaryKey) instead of calling this Delete<T>(int) again.
                object primaryKey = id;
                return this.Delete<T>(primaryKey);
            }
        }

        public ISqlDatabase ReInitialise(string dbFilePath)
        {
            // Closes and disposes this connection, so it must not be used after the call.
            Close();
            Dispose();
            return new SQLiteDatabase(dbFilePath);
        }
    }
}
