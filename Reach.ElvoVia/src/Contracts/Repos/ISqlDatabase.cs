/*
 * Declares the device database operations: lookups by id or predicate, raw SQL queries and
 * commands, saves, inserts, updates, deletes, transactions, and reopening on a new file.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// The device database; the members without a body in SQLiteDatabase come from SQLiteConnection.
	/// </summary>
	public interface ISqlDatabase : IDisposable {
		/// <summary>
		/// Lookups by id, Save and Delete by id need IModelObject types; the raw SQL reads need
		/// IDeviceModelObject rows.
		/// </summary>
		T Get<T>(int id) where T : IModelObject, new();
		T Get<T>(Expression<Func<T, bool>> predicate) where T : new();
		T Find<T>(Expression<Func<T, bool>> predicate) where T : new();
		IEnumerable<T> FindMany<T>(Expression<Func<T, bool>> predicate) where T : new();
		List<T> GetByQueryString<T>(string sqlQuery) where T : IDeviceModelObject, new();
		List<T> GetByQueryString<T>(string sqlQuery, params object[] parameters) where T : IDeviceModelObject, new();
		int Save<T>(T item) where T : IModelObject;
		int InsertExisting<T>(T item) where T : class, IModelObject, new();
		int Insert(object obj);
		int Update(object obj);
		int Delete<T>(int id) where T : IModelObject, new();
		int Delete(object objectToDelete);
		int Execute(string query, params object[] args);
		void BeginTransaction();
		void Commit();
		void Rollback();
		/// <summary>
		/// Returns a database for the file at dbFilePath; the reset service registers that result
		/// as the new singleton.
		/// </summary>
		ISqlDatabase ReInitialise(string dbFilePath);
	}
}
