/*
 * Checks admin contract and data types directly, with no server. It checks that two manager
 * interfaces yield WCF contract descriptions and that profile values and metadata rebuild their
 * object and XML forms from what is stored. It also checks that search parameters and token
 * objects compare and hash consistently, that a workstation binds its cache columns from a data
 * reader, and that a maintenance plan's run result maps to an event type. Each test builds its own
 * objects, so no state is shared between tests.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel.Description;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Common.SmartList;
using MelmeLin.Interfaces;
using Xunit;
using PlanResult = MelmeLin.Admin.Interfaces.Entities.MaintenancePlanResult;

namespace MelmeLin.Contracts.Tests
{
    public class AdminInterfacesTests
    {
        [Fact]
        public void ProfileAndTokenManagerContractsCanBeHosted()
        {
            // ContractDescription.GetContract throws when the interface is no valid service
            // contract, so reaching the assertion already shows the contract can be described; the
            // name check then confirms one known operation.
            Assert.Contains(ContractDescription.GetContract(typeof(IProfileManager)).Operations, o => o.Name == "GetProfileByInternalId");
            Assert.Contains(ContractDescription.GetContract(typeof(ITokenManager)).Operations, o => o.Name == "EnrollToken");
        }

        [Fact]
        public void StoredProfileValuesGiveTheirXml()
        {
            // Values are set through the object form, and the next line copies only ProfileValues
            // into a new profile, so the assertions show that ValuesXml and ValuesObj are rebuilt
            // from that property alone.
            var stored = new Profile { ValuesObj = new[] { new ProfileValue { Code = "EnableLock", Value = true } } };
            var profile = new Profile { ProfileValues = stored.ProfileValues };
            var storedMetadata = new ProfileMetadata { ValuesMetadataObj = new[] { new ProfileValueMetadata { Code = "EnableLock" } } };
            var metadata = new ProfileMetadata { ValuesMetadata = storedMetadata.ValuesMetadata };

            // XML is compared as text because two separately built XML trees are never equal by
            // reference.
            Assert.Equal(stored.ValuesXml.ToString(), profile.ValuesXml.ToString());
            Assert.Equal("EnableLock", profile.ValuesObj.Single().Code);
            Assert.Equal(storedMetadata.ValuesMetadataXml.ToString(), metadata.ValuesMetadataXml.ToString());
            Assert.Equal("EnableLock", metadata.ValuesMetadataObj.Single().Code);
        }

        [Fact]
        public void SearchParamsThatCompareEqualHashAlike()
        {
            // A single filter instance is shared, so the comparison does not rest on how two
            // different filters compare.
            var filter = new FilterParameter();
            // Both parameters get their own arrays with equal contents, so passing shows equality
            // does not rest on array references.
            var first = new AllUserSearchParam(1, "ou", false, "a", false) { VisibleColumns = new[] { "Name" }, FilterParameter = new[] { filter } };
            var second = new AllUserSearchParam(1, "ou", false, "a", false) { VisibleColumns = new[] { "Name" }, FilterParameter = new[] { filter } };

            Assert.Equal(first, second);
            // Equal objects must give equal hash codes, or they would be lost as dictionary or set
            // keys.
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
            // Only the first constructor argument differs here, and that alone makes the
            // parameters unequal.
            Assert.NotEqual(first, new AllUserSearchParam(2, "ou", false, "a", false) { VisibleColumns = new[] { "Name" }, FilterParameter = new[] { filter } });
            // An explicit null FilterParameter must equal one left unset.
            Assert.Equal(new RoleUsersSearchParam { RoleId = 3, FilterParameter = null }, new RoleUsersSearchParam { RoleId = 3 });
        }

        [Fact]
        public void TokenObjectsThatCompareEqualAreOneInAHashSet()
        {
            // The set matches through TokenObjectComparer, not through the type's own Equals.
            var tokenObjects = new HashSet<TokenObject>(new TokenObjectComparer()) { new FileObject { Id = 7, ExternalId = "A1" } };

            Assert.Contains(new FileObject { Id = 7 }, tokenObjects);
            // With Id 8 this entry can match only by ExternalId, and "a1" still matches the stored
            // "A1": the comparer ignores case there.
            Assert.Contains(new FileObject { Id = 8, ExternalId = "a1" }, tokenObjects);
            // Neither the Id nor an ExternalId matches, so the entry is not found.
            Assert.DoesNotContain(new FileObject { Id = 8 }, tokenObjects);
        }

        [Fact]
        public void AWorkstationBoundFromAQueryRowKeepsItsCacheColumns()
        {
            // The column names and types are what Bind reads; the Version column holds a byte
            // array.
            var table = new DataTable();
            table.Columns.Add("CacheEnabled", typeof(bool));
            table.Columns.Add("CacheVersion", typeof(long));
            table.Columns.Add("Version", typeof(byte[]));
            table.Rows.Add(true, 42L, new byte[] { 1 });
            var workstation = new Workstation();
            using (var reader = table.CreateDataReader())
            {
                // Read moves to the only row, because Bind takes values from the reader's current
                // row.
                reader.Read();
                ((IDbDataReaderBindable)workstation).Bind(reader);
            }

            Assert.True(workstation.CacheEnabled);
            Assert.Equal(42L, workstation.CacheVersion);
        }

        [Fact]
        public void APlanRunGivesTheEventTypeOfItsEndState()
        {
            // RunResult is an int, so each end state is cast from the mask enum; each of the three
            // end states maps to its own event type.
            Assert.Equal(EventType.Info, new PlanResult { RunResult = (int)MaintenancePlanStateMask.Finished }.EventType);
            Assert.Equal(EventType.Warning, new PlanResult { RunResult = (int)MaintenancePlanStateMask.Canceled }.EventType);
            Assert.Equal(EventType.Error, new PlanResult { RunResult = (int)MaintenancePlanStateMask.Failed }.EventType);
        }
    }
}
