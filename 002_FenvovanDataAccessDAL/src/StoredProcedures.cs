namespace Fenvovan.Data.Access.DAL
{
    /// <summary>
    /// The stored procedures that EFUnitOfWork calls, as the T-SQL that creates them. The migration
    /// runs these texts on SQL Server.
    /// </summary>
    public static class StoredProcedures
    {
        public const string calculate_FinancialGrades = @"CREATE PROCEDURE calculate_FinancialGrades @TaxId int, @VendorId int, @date datetime2 AS
UPDATE FinancialCalculation SET FinancialGrade = NULL WHERE TaxId = @TaxId AND VendorId = @VendorId AND FinancialYearEndDate = @date AND Interim = 0;";

        public const string calculate_FinancialGrades_Interim = @"CREATE PROCEDURE calculate_FinancialGrades_Interim @TaxId int, @VendorId int, @date datetime2 AS
UPDATE FinancialCalculation SET FinancialGrade = NULL WHERE TaxId = @TaxId AND VendorId = @VendorId AND FinancialYearEndDate = @date AND Interim = 1;";

        public const string calculate_SafetyGrade = @"CREATE PROCEDURE calculate_SafetyGrade @TaxId int, @VendorId int, @date datetime2 AS
UPDATE SafetyCalculation SET CalculatedSafetyGrade = NULL WHERE TaxId = @TaxId AND VendorId = @VendorId AND Year = YEAR(@date);";
    }
}
