/*
 * Wraps one SQLite-net connection as the app's local store for hubs, settings, rooms, devices,
 * device points, IR profiles and events. The generic helpers run each query or write under one
 * static lock. They turn a SQLiteException into an empty, default, false or -1 result. The domain
 * methods below build on them. Incoming DeviceInfo objects become DeviceModel rows with child
 * DevicePointModel rows, tagged with the selected hub's Id. Rooms link to devices through each
 * device's RoomId, and on reads points are joined back to devices in memory by matching a point's
 * DeviceName to the device's HostName.
 */
using System;
using System.Linq;
using SQLite;
using Xamarin.Forms;
using Torbelix.Automation.Client;
using Torbelix.Automation.Mobile.Client.Models;
using System.Collections.Generic;
using System.Linq.Expressions;
using Torbelix.Automation.Pcl.Common.Models;
using Torbelix.Automation.Mobile.Client.Views;

using Newtonsoft.Json;

using System.Net.Http;
using Torbelix.Automation.Pcl.Common.IR.STB;

namespace Torbelix.Automation.Mobile.Client.Data
{
    /// <summary>
    /// Holds no cached rows. Every read builds fresh model objects from the tables, so values the
    /// read methods set on them are not stored unless a caller writes them back.
    /// </summary>
    public class TorbelixSqliteManager
    {
        
        /// <summary>
        /// Opened once in the constructor and used for the life of the instance. The helpers touch
        /// it only inside the lock.
        /// </summary>
        SQLiteConnection database;
        /// <summary>
        /// Static, so every instance of the manager serializes on the same object even though each
        /// instance holds its own connection.
        /// </summary>
        static object locker = new object();
        public TorbelixSqliteManager ()
        {
			// The connection comes from the platform's registered ISqlite implementation, so
			// tables are created in whatever database that implementation opens. The tables must
			// exist before any helper runs, hence the call right after.
			database = DependencyService.Get<ISqlite> ().GetConnection();
            CreateTables();
        }
        
        /// <summary>
        /// With createNew true the eight tables are dropped first and all stored data is lost. With
        /// the default false, CreateTable keeps existing tables and rows and only adds columns the
        /// model has that the table lacks.
        /// </summary>
        void CreateTables(bool createNew=false){
            if(createNew){
                database.DropTable<HubModel>();
                database.DropTable<RoomModel>();
                database.DropTable<DeviceModel>();
                database.DropTable<DevicePointModel>();
                database.DropTable<AppSetting>();
                database.DropTable<IrDeviceProfile>();
                database.DropTable<EventModel>();
                database.DropTable<EventAction>();
            }
            database.CreateTable<HubModel>();
            database.CreateTable<AppSetting>();
            database.CreateTable<RoomModel>();
            database.CreateTable<DeviceModel>();
            database.CreateTable<DevicePointModel>();
            database.CreateTable<IrDeviceProfile>();
            database.CreateTable<EventModel>();
            database.CreateTable<EventAction>();
        }

        /// <summary>
        /// Builds three IR profiles. Only the first has a protocol and a bit count; the other two
        /// carry None and 0. They are inserted together through InsertRecords with no check for
        /// rows already stored.
        /// </summary>
        void InsertIrProfiles(){
            var profiles = new List<IrDeviceProfile>(){
                new IrDeviceProfile{ ProfileType = IRProfileType.STB_TataSky,
                                     Protocol =  StbIRProtocolType.RC6, 
                                     Bits = 32},

                   new IrDeviceProfile{ ProfileType = IRProfileType.STB_AirtelTv,
                                     Protocol =  StbIRProtocolType.None, 
                                     Bits = 0},
                     new IrDeviceProfile{ ProfileType = IRProfileType.STB_DishTv,
                                     Protocol =  StbIRProtocolType.None, 
                                     Bits = 0},
            };
            InsertRecords(profiles);    
        }


        #region GenericMethods
        /// <summary>
        /// Loads the whole table into a list under the lock, so the query has finished before the
        /// lock is released. Only SQLiteException is caught and turned into an empty sequence;
        /// other exceptions reach the caller.
        /// </summary>
        public IEnumerable<T> GetAllRecords<T>() where T :class,  ISqliteModel, new() {
            try {
                lock (locker) {
                    return database.Table<T>().ToList();
                }
            } catch(SQLiteException ex){
                return Enumerable.Empty<T>();
            }
        }

        /// <summary>
        /// Because the predicate is an Expression, SQLite-net translates it into a SQL WHERE clause
        /// and the filtering happens in the database. An expression it cannot translate throws an
        /// exception that is not caught here.
        /// </summary>
        public IEnumerable<T> GetRecords<T>(Expression<Func<T, bool>> predExpr) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    return database.Table<T>().Where(predExpr).ToList();
                }
            }
            catch (SQLiteException ex) {
                return Enumerable.Empty<T>();
            }
        }

        /// <summary>
        /// Unlike the overload above, this predicate is a plain Func. Rows are read and tested in
        /// memory until the first match. Null is returned when none matches or on a
        /// SQLiteException.
        /// </summary>
        public T GetRecord<T>(Func<T, bool> predExpr) where T : class,  ISqliteModel, new() {
            try {
                lock (locker) {
                    return database.Table<T>().FirstOrDefault(predExpr);
                }
            } catch(SQLiteException ex){
                return default(T);
            }
        }

        /// <summary>
        /// Looks up by primary key through a translated expression on Id. For recordId 7 the query
        /// returns at most the row with Id 7, and FirstOrDefault yields null when that Id is
        /// absent.
        /// </summary>
        public T GetRecord<T>(int recordId) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    var result = database.Table<T>().Where(r => r.Id == recordId).ToList();
                    if(result != null) { return result.FirstOrDefault(); } else { return default(T); }
                    
                }
            }
            catch (SQLiteException ex) {
                return default(T);
            }
        }

        /// <summary>
        /// SQLite-net updates by the record's primary key, so the model must carry the Id of a
        /// stored row. For an Id that matches no row the count is 0 and false is returned.
        /// </summary>
        public  bool  UpdateRecord<T>(T record) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    return database.Update (record) > 0;
                } 
            } catch(SQLiteException ex){
                return false;
            }
        }

        /// <summary>
        /// Insert returns the number of rows added, so a successful single insert gives 1 and true.
        /// </summary>
        public  bool  InsertRecord<T>(T record) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    return database.Insert (record) > 0;
                } 
            } catch(SQLiteException ex){
                return false;
            }
        }

        /// <summary>
        /// Returns the raw insert count rather than a bool, so callers can tell 1 (inserted) from 0
        /// and from -1 (SQLiteException caught).
        /// </summary>
        public int  InsertRecordAndGetCount<T>(T record) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    return database.Insert (record);
                } 
            } catch(SQLiteException ex){
                return -1;
            }
        }

        public  bool  InsertRecords<T>(IEnumerable<T> records) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    // The true argument makes InsertAll run all inserts in one transaction, so
                    // either every row goes in or none does. An empty sequence inserts nothing and
                    // returns false.
                    return database.InsertAll (records, true) > 0;
                } 
            } catch(SQLiteException ex){
                return false;
            }
        }

        /// <summary>
        /// Replaces the whole table with the given records. An empty records sequence still empties
        /// the table inside the transaction, then returns false because the count is 0.
        /// </summary>
        public bool CleanAndInsertRecords<T>(IEnumerable<T> records) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    // The delete and the insert run in one transaction. If InsertAll fails, the
                    // delete is rolled back, the old rows stay and false is returned.
                    var count = 0;
                    database.RunInTransaction(() => {
                        database.DeleteAll<T>();
                        count = database.InsertAll(records, false);
                    });
                    return count > 0;
                }
            } catch (SQLiteException ex) {
                return false;
            }

            
        }

        /// <summary>
        /// Deletes by the record's primary key and returns false when no row with that key exists.
        /// </summary>
        public bool DeleteRecord<T>(T record) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    return database.Delete(record) > 0;
                }
            } catch (SQLiteException ex) {
                return false;
            }
        }

        /// <summary>
        /// Finds the row first, so a missing Id gives false without any delete. The lookup and the
        /// delete each take the lock separately.
        /// </summary>
        public bool DeleteRecord<T>(int recordId) where T : class, ISqliteModel, new() {

            var record = GetRecord<T>(recordId);

            if (record == null) { return false; }
            return DeleteRecord(record);
        }

        /// <summary>
        /// Clears every row of T's table, whatever hub or room it belongs to. True means only that
        /// no SQLiteException occurred, even when the table was already empty.
        /// </summary>
        public bool DeleteAll<T>() where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    database.DeleteAll<T>();
                    return true;
                }
            }
            catch (SQLiteException ex) {
                return false;
            }
        }

        /// <summary>
        /// Reads the table and tests matchCondition in memory, deleting each match with its own
        /// statement. The individual delete counts are ignored, and true is returned whether zero
        /// or many rows matched.
        /// </summary>
        public bool DeleteRecords<T>(Func<T, bool> matchCondition) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {

                    var records = database.Table<T>().Where(matchCondition);
                    if (records != null) {
                        foreach (var record in records) {
                            database.Delete(record);
                        }
                    }
                    return true;
                }
            }
            catch (SQLiteException ex) {
                return false;
            }
        }

        /// <summary>
        /// Any with a Func scans the rows in memory and stops at the first match. A SQLiteException
        /// is reported as false, the same as no match.
        /// </summary>
        public bool IsExists<T>(Func<T, bool> condition) where T : class, ISqliteModel, new() {
            try {
                lock (locker) {
                    return database.Table<T>().Any(condition);
                }
            }
            catch (SQLiteException ex) {
                return false;
            }
        }

        /// <summary>
        /// The existence check chooses between insert and update, but the update still goes by
        /// model's primary key, not by matchCondition. When matchCondition matches but model's Id
        /// names no stored row, no row is updated and false is returned.
        /// </summary>
        public bool InsertOrUpdate<T>(T model, Func<T, bool> matchCondition) where T : class, ISqliteModel, new() {
            try {

                if (IsExists<T>(matchCondition)) {
                    return UpdateRecord(model);
                } else {
                    return InsertRecord(model);
                }
                
            } catch (SQLiteException ex) {
                return false;
            }
        }

        /// <summary>
        /// Add records to database. Update if record exist
        /// </summary>
        /// <param name="models">Models will be added to database</param>
        /// <param name="matchCondition">Condition used to update records existing in database: (model, stored record)</param>
        public bool InsertOrUpdateMany<T>(IEnumerable<T> models, Func<T, T, bool> matchCondition) where T : class, ISqliteModel, new() {
            try {
                // Starts true and is ANDed with each per-model result. One failed write turns it
                // false while the remaining models are still processed, and an empty models
                // sequence returns true.
                var result = true;
                foreach (var model in models) {
                        // matchCondition is tested against each model in turn, so stored models
                        // are updated and new ones inserted. A Func predicate is evaluated in
                        // memory over the whole table.
                        if (IsExists<T>(r => matchCondition(model, r))) { result &= UpdateRecord(model); }
                        else { result &= InsertRecord(model); }
                    }
                    

                    return result;
            }
            catch (SQLiteException ex) {
                return false;
            }
        }



        #endregion



        #region app settings
        /// <summary>
        /// Settings are treated as a single row: the first row read is returned, or null when the
        /// table is empty.
        /// </summary>
        public AppSetting GetAppSetings() {
            var settings = GetAllRecords<AppSetting>();
            if (settings == null) { return null; }
            return settings.FirstOrDefault();
        }

        /// <summary>
        /// Keeps one settings row. With none stored, the given object is inserted; otherwise its
        /// values are copied onto the stored row, so that row's Id is reused.
        /// </summary>
        public bool SaveAppSetings(AppSetting appSetting) {
            if (appSetting == null) { return false; }
            var dbSetting = GetAppSetings();
            if (dbSetting == null) { 
                return InsertRecord<AppSetting>(appSetting);
            } else {
                // Only the hub name, address and key are copied. Any other field of appSetting is
                // not saved when a row already exists.
                dbSetting.HubName = appSetting.HubName;
                dbSetting.HubIpAddress = appSetting.HubIpAddress;
                dbSetting.HubKey = appSetting.HubKey;
                return UpdateRecord(dbSetting);
            }
        }

        #endregion

        #region device

       
        /// <summary>
        /// Maps each DeviceInfo to a DeviceModel and each point info to a DevicePointModel linked
        /// by the device's UniqueId, taking the point's own DeviceName. Points is always assigned,
        /// as an empty list when there are no point infos.
        /// </summary>
        IEnumerable<DeviceModel> FromDeviceInfosToDevices(IEnumerable<DeviceInfo> deviceInfos) {
            try {
                if (deviceInfos == null) { return null; }
                var result = new List<DeviceModel>();
                
                foreach (var deviceInfo in deviceInfos) {
                    var device = new DeviceModel { HostName = deviceInfo.HostName ,
                    IpAddress = deviceInfo.LocalIp,
                    DeviceType = deviceInfo.DeviceType,
                    UniqueId = deviceInfo.UniqueId                    
                    };
                    var points = new List<DevicePointModel>();
                    // A device reported without points is kept with an empty point list.
                    foreach (var point in deviceInfo.PointInfos ?? Enumerable.Empty<DevicePointInfo>()) {
                        var pointModel = new DevicePointModel { 
                            DeviceName = point.DeviceName,
                            IsActive = point.IsActive,
                            Pin = point.Pin,
                            PointType = point.PointType,
                            ParentDeviceUniqueId = deviceInfo.UniqueId

                        };
                        points.Add(pointModel);
                    }
                    device.Points = points;
                    result.Add(device);
                }

                
                return result;
            } catch {

            }
            // Any exception during conversion yields null rather than a partial list, as a null
            // input does, so callers can tell it from an empty one.
            return null;
        }

        /// <summary>
        /// Single-device form of the conversion above, with two differences. A point's DeviceName
        /// is taken from the device's HostName, and Points is not assigned when PointInfos is null.
        /// Any exception yields null.
        /// </summary>
        DeviceModel FromDeviceInfoToDevice(DeviceInfo deviceInfo) {
            try {
                if (deviceInfo == null) { return null; }
                var device = new DeviceModel {
                    HostName = deviceInfo.HostName,
                    IpAddress = deviceInfo.LocalIp,
                    DeviceType = deviceInfo.DeviceType,
                    UniqueId = deviceInfo.UniqueId
                };
                var points = new List<DevicePointModel>();
                if(deviceInfo.PointInfos!= null) { 
                    foreach (var point in deviceInfo.PointInfos) {
                        var pointModel = new DevicePointModel {
                            DeviceName = deviceInfo.HostName,
                            IsActive = point.IsActive,
                            Pin = point.Pin,
                            PointType = point.PointType,
                            ParentDeviceUniqueId = deviceInfo.UniqueId

                        };
                        points.Add(pointModel);
                    }
                    device.Points = points;
                }
                return device;
            }
            catch {

            }
            return null;
        }


        /// <summary>
        /// Replaces the stored device set with the given list for the currently selected hub. With
        /// no selected hub nothing changes.
        /// </summary>
        public void SaveDevices(IEnumerable<DeviceInfo> deviceInfos) {

            var hub = App.SelecedHub;
            if (hub == null) { return; }
            var devices =FromDeviceInfosToDevices(deviceInfos);
            // Nothing to save, or the list could not be read: the stored devices are kept.
            if (devices == null) { return; }


            // delete
            DeleteAll<DeviceModel>();
            // Both tables are cleared completely, including devices and points belonging to any
            // other hub, before the new rows go in.
            DeleteAll<DevicePointModel>();
            var points = new List<DevicePointModel>();
            
            
            // Every device is tagged with the hub's Id and its points are gathered into one list.
            // All points are then written in one transaction and all devices in another.
            foreach (var device in devices) {
                device.HubModelId = hub.Id;
                points.AddRange(device.Points);
            }

            // The insert results are not checked, and the method reports nothing about success.
            InsertRecords(points);
            InsertRecords(devices);

        }

        /// <summary>
        /// Adds a device only when no stored device has the same UniqueId. An existing device is
        /// left unchanged and true is still returned. False means no selected hub, a failed
        /// conversion, a failed insert or an exception.
        /// </summary>
        public bool SaveDevice(DeviceInfo deviceInfo) {
            try {
                var hub = App.SelecedHub;
                if (hub == null) { return false; }
                var device = FromDeviceInfoToDevice(deviceInfo);
                if (device == null) { return false; }
                device.HubModelId = hub.Id;
                // UniqueId is compared in memory across the whole device table, because this
                // GetRecord overload takes a Func.
                var dbDevice = GetRecord<DeviceModel>(d => d.UniqueId == device.UniqueId);
                if (dbDevice == null) { // add device
                    // Points are inserted before the device. A failed insert returns false.
                    if (device.Points != null && device.Points.Any() && !InsertRecords(device.Points)) { return false; }
                    return InsertRecord(device);
                }
                return true;
            }
            catch {

            }
            return false;
        }

        /// <summary>
        /// Lấy thiết bị lưu trong database
        /// </summary>
        /// <param name="getAvailableOnly">Lấy thiết bị đả dc gán vào room hay chưa?</param>
        public IEnumerable<DeviceModel> GetAllDevices(HubModel hubModel, bool getAvailableOnly=true) {
            
            // A null hub gives an empty sequence. With getAvailableOnly, only devices whose RoomId
            // is 0 or below are loaded, meaning devices not yet in a room; a device with RoomId 3
            // is left out.
            var result = Enumerable.Empty<DeviceModel>();
            if (hubModel == null) { return result; }
            if (getAvailableOnly) {
                result = GetRecords<DeviceModel>(d => d.HubModelId == hubModel.Id && d.RoomId <= 0).ToList();
            }
            else {
                result = GetRecords<DeviceModel>(d => d.HubModelId == hubModel.Id);
            }
            if (result == null) { return Enumerable.Empty<DeviceModel>(); }
            foreach (var item in result) {
                // Points are joined by DeviceName equal to the device's HostName, not by UniqueId.
                // ParentDeviceUniqueId is then set on the loaded points in memory only and is not
                // written back.
                var points = GetRecords<DevicePointModel>(dp => dp.DeviceName == item.HostName);
                if(points!= null) {
                    foreach(var dp in points) {
                        dp.ParentDeviceUniqueId = item.UniqueId;
                    }
                    item.Points = points.ToList();
                }
            }
            return result.ToList();
        }

        #endregion

        #region rooms
        /// <summary>
        /// Lưu phòng trong database
        /// </summary>
        public bool SaveRoom(RoomModel roomModel) {
            // Any exception gives false. The results of the device updates are ignored, so true
            // means only that nothing threw.
            try {
                if (roomModel == null) { return false; }
                // A room is inserted only when it is flagged new and has no stored Id. A room
                // flagged new but with an Id above 0 takes the update path.
                if(roomModel.IsNew && roomModel.Id <= 0) {
                    // In SQLite-net, Insert returns the row count and assigns the generated key to
                    // the model's primary-key property, so devices take the new room's Id from
                    // roomModel.Id once the insert has added a row.
                    var insertedRows = InsertRecordAndGetCount(roomModel);
                     // Example: a new room with Id 0 gets Id 5 from the insert, and each of its
                     // devices is then updated with RoomId 5. When the insert returns 0 or -1 the
                     // devices are left alone, but the method still returns true.
                     if(insertedRows >0 && roomModel.Devices != null) {
                        
                        foreach (var device in roomModel.Devices) {
                            device.RoomId = roomModel.Id;
                            UpdateRecord(device);
                        }
                    }
                } else {
                    // Devices are re-linked only when the room row itself was updated. A room Id
                    // that matches no row leaves its devices untouched.
                    if (UpdateRecord(roomModel)) {
                        if (roomModel.Devices != null) {
                            foreach (var device in roomModel.Devices) {
                                device.RoomId = roomModel.Id;
                                UpdateRecord (device);
                            }
                        }
                    }
                    
                }
                
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// With no hub, every room in the table is returned. Each room gets its devices by RoomId
        /// and each device its points by HostName, with one query per room and per device. The
        /// rooms are the list read from the database, so the links set here stay on the returned
        /// objects.
        /// </summary>
        public IEnumerable<RoomModel> GetAllRooms(HubModel hubModel = null) {
            
            IEnumerable<RoomModel> result = Enumerable.Empty<RoomModel>();
            if (hubModel != null) {
                result = GetRecords<RoomModel>(r => r.HubModelId == hubModel.Id);
            } else {
                result = GetAllRecords<RoomModel>();
            }
            
            foreach (var item in result) {
                var devices = GetRecords<DeviceModel>(d => d.RoomId == item.Id);
                if(devices != null) {
                    foreach(var device in devices) {
                        var points = GetRecords<DevicePointModel>(dp => dp.DeviceName == device.HostName);
                        if(points!= null) {
                            foreach(var dp in points) {
                                dp.ParentDeviceUniqueId = device.UniqueId;
                            }
                            device.Points = points.ToList();
                        }
                    }
                    item.Devices = devices.ToList();
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the device row. Its points are written only when updatePoints is true, each by
        /// its own primary key, and all write results are ignored.
        /// </summary>
        public void UpdateDevice(DeviceModel device, bool updatePoints = false) {
            if (device == null) { return; }
            UpdateRecord(device);
            if (updatePoints) {
                if (device.Points != null) {
                    foreach (var dp in device.Points) {
                        UpdateRecord(dp);
                    }
                }
            }
        }

        /// <summary>
        /// Lấy danh sách thiết bị có trong phòng
        /// </summary>
        public IEnumerable<DeviceModel> GetRoomDevices(RoomModel room ) {

            // A null room returns null, while a room with no devices yields an empty list, so
            // callers must handle both.
            if(room== null) { return null; }
            var devices = GetRecords<DeviceModel>(d => d.RoomId == room.Id);
            if (devices == null) { return Enumerable.Empty<DeviceModel>(); }
            foreach(var device in devices) {
                // Blank device and point names are filled from the ToString of DeviceType and
                // PointType. Like ParentDeviceUniqueId, these values exist only on the returned
                // objects unless a caller saves them.
                if (string.IsNullOrWhiteSpace(device.Name)) { device.Name = device.DeviceType.ToString(); }
                // get points realted to device
                var points = GetRecords<DevicePointModel>(dp => dp.DeviceName == device.HostName);
                if (points != null) {
                    foreach(var dp in points) {
                        if (string.IsNullOrWhiteSpace(dp.Name)) { dp.Name = dp.PointType.ToString(); }
                        dp.ParentDeviceUniqueId = device.UniqueId;
                    }
                    device.Points = points.ToList();
                }
            }
            return devices.ToList();
        }

        #endregion

        /// <summary>
        /// Clears both device tables, points first. Each delete takes the lock on its own, and
        /// their results are ignored.
        /// </summary>
        public void CleanDevices() {
            DeleteAll<DevicePointModel>();
            DeleteAll<DeviceModel>();
        }
    }
}
