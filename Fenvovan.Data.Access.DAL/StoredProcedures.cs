namespace Fenvovan.Data.Access.DAL
{
    /// <summary>
    /// The stored procedures that EFUnitOfWork calls, as the T-SQL that creates them. The migration
    /// runs these texts on SQL Server.
    /// </summary>
    /// <remarks>
    /// The financial procedures fill the ratios of the statements of that TaxId and VendorId dated @date
    /// (Interim 0 yearly, 1 interim), then the scores, then the grade; each UPDATE reads what the one before
    /// it wrote. A ratio whose figures are missing or whose denominator is 0 is NULL. Ratios are plain
    /// quotients; GrossProfit, NetProfit, ReturnOnEquity, NetCash and TwoYearChangeInNetWorth are percentages.
    /// NetCash is cash less the drawn line of credit, of revenue; TwoYearChangeInNetWorth compares Equity with
    /// that of the yearly statement of the year two before.
    ///
    /// Bands. Each ratio earns 2 points (strong), 1 (fair) or 0 (weak, or NULL):
    ///   RevenueToNWEquity           above 0 up to 10: 2, up to 20: 1
    ///   NetWorthtoBacklog           from 0.1: 2, from 0.05: 1
    ///   RevenueWorkingCaptial       above 0 up to 10: 2, up to 20: 1
    ///   UnderbillingWorkingCaptial  from 0 up to 0.25: 2, up to 0.5: 1
    ///   DebtToEquity, DebtToNetWorth from 0 up to 2: 2, up to 3: 1
    ///   ReturnOnEquity              from 15: 2, from 5: 1
    ///   GrossProfit                 from 15: 2, from 10: 1
    ///   NetProfit                   from 5: 2, from 2: 1
    ///   TwoYearChangeInNetWorth     from 10: 2, from 0: 1
    ///   RevenueOverReceivables      from 6: 2, from 4: 1
    ///   CostofRevToPayables         from 8: 2, from 6: 1
    /// A group score (net worth, working capital, leverage, profitability, operation efficiency) is the
    /// average of its ratios' points, 0 to 2. FinancialGrade from the sum of the five group scores, 0 to 10:
    /// A from 8, B from 6, C from 4, D below.
    /// Safety, for the rows of the year of @date: SafetyOfficerScore, SafetyProgramScore and
    /// DrugAlcoholPolicyScore 10 for the answer "yes", else 0; EMRScore above 0 up to 0.8: 40, up to 1.0:
    /// 30, up to 1.2: 20, else 0; TRIRScore from the TRIR that the statement entered, which the processor
    /// keeps on the row of the year before: from 0 up to 1.5: 30, up to 3.0: 20, up to 4.5: 10, else 0;
    /// SafetyScore their sum, 0 to 100; CalculatedSafetyGrade A from 80, B from 60, C from 40, D below.
    /// In SQLite, the stand-in, decimal columns hold text: they are cast before comparisons, and every
    /// division is a decimal one.
    /// </remarks>
    public static class StoredProcedures
    {
        public const string calculate_FinancialGrades = @"CREATE PROCEDURE calculate_FinancialGrades @TaxId int, @VendorId int, @date datetime2 AS
" + FinancialRatios + "0;\n" + FinancialScores + "0;\n" + FinancialGrade + "0;";

        public const string calculate_FinancialGrades_Interim = @"CREATE PROCEDURE calculate_FinancialGrades_Interim @TaxId int, @VendorId int, @date datetime2 AS
" + FinancialRatios + "1;\n" + FinancialScores + "1;\n" + FinancialGrade + "1;";

        public const string calculate_SafetyGrade = @"CREATE PROCEDURE calculate_SafetyGrade @TaxId int, @VendorId int, @date datetime2 AS
UPDATE SafetyCalculation SET
    SafetyOfficerScore = CASE WHEN LOWER(SafetyOfficer) = 'yes' THEN 10 ELSE 0 END,
    SafetyProgramScore = CASE WHEN LOWER(SafetyProgram) = 'yes' THEN 10 ELSE 0 END,
    DrugAlcoholPolicyScore = CASE WHEN LOWER(DrugAlcoholPolicy) = 'yes' THEN '10' ELSE '0' END,
    EMRScore = CASE WHEN CAST(EMR AS decimal(18,6)) <= 0 THEN 0 WHEN CAST(EMR AS decimal(18,6)) <= 0.8 THEN 40
        WHEN CAST(EMR AS decimal(18,6)) <= 1.0 THEN 30 WHEN CAST(EMR AS decimal(18,6)) <= 1.2 THEN 20 ELSE 0 END,
    TRIRScore = COALESCE((SELECT MAX(CASE WHEN CAST(Earlier.TRIR AS decimal(18,6)) < 0 THEN 0 WHEN CAST(Earlier.TRIR AS decimal(18,6)) <= 1.5 THEN 30
        WHEN CAST(Earlier.TRIR AS decimal(18,6)) <= 3.0 THEN 20 WHEN CAST(Earlier.TRIR AS decimal(18,6)) <= 4.5 THEN 10 ELSE 0 END)
        FROM SafetyCalculation AS Earlier WHERE Earlier.TaxId = @TaxId AND Earlier.VendorId = @VendorId AND Earlier.Year = YEAR(@date) - 1), 0)
WHERE TaxId = @TaxId AND VendorId = @VendorId AND Year = YEAR(@date);
UPDATE SafetyCalculation SET
    SafetyScore = SafetyOfficerScore + SafetyProgramScore + CAST(DrugAlcoholPolicyScore AS int) + EMRScore + TRIRScore
WHERE TaxId = @TaxId AND VendorId = @VendorId AND Year = YEAR(@date);
UPDATE SafetyCalculation SET
    CalculatedSafetyGrade = CASE WHEN SafetyScore >= 80 THEN 'A' WHEN SafetyScore >= 60 THEN 'B' WHEN SafetyScore >= 40 THEN 'C' ELSE 'D' END
WHERE TaxId = @TaxId AND VendorId = @VendorId AND Year = YEAR(@date);";

        private const string WhereStatement = @"
WHERE TaxId = @TaxId AND VendorId = @VendorId AND FinancialYearEndDate = @date AND Interim = ";

        private const string FinancialRatios = @"UPDATE FinancialCalculation SET
    FiveXWorkingCaptial = 5 * (TotalCurrentAssets - TotalCurrentLiabilities),
    OneFourthAnnualRevenue = 1.0 * Revenue / 4,
    UnusedLineofCredit = LineofCredit - COALESCE(LineofCreditPayable, 0),
    TangibleNetWorth = Equity - COALESCE(IntagibleAssets, 0),
    CurrentRatio = 1.0 * TotalCurrentAssets / NULLIF(TotalCurrentLiabilities, 0),
    QuickRatio = 1.0 * (COALESCE(CashEquivalents, 0) + COALESCE(MarketableSecurities, 0) + COALESCE(AccountsReceivableRetainage, 0))
        / NULLIF(TotalCurrentLiabilities, 0),
    NetCash = 100.0 * (CashEquivalents - COALESCE(LineofCreditPayable, 0)) / NULLIF(Revenue, 0),
    RevenueToNWEquity = 1.0 * Revenue / NULLIF(Equity, 0),
    NetWorthtoBacklog = 1.0 * Equity / NULLIF(BacklogLast, 0),
    RevenueWorkingCaptial = 1.0 * Revenue / NULLIF(TotalCurrentAssets - TotalCurrentLiabilities, 0),
    UnderbillingWorkingCaptial = 1.0 * Underbillings / NULLIF(TotalCurrentAssets - TotalCurrentLiabilities, 0),
    DebtToEquity = 1.0 * TotalLiabilities / NULLIF(Equity, 0),
    DebtToNetWorth = 1.0 * TotalLiabilities / NULLIF(Equity - COALESCE(IntagibleAssets, 0), 0),
    ReturnOnEquity = 100.0 * NetIncomeBeforeTaxes / NULLIF(Equity, 0),
    GrossProfit = 100.0 * (Revenue - CostOfGoodSold) / NULLIF(Revenue, 0),
    NetProfit = 100.0 * NetIncomeBeforeTaxes / NULLIF(Revenue, 0),
    TwoYearChangeInNetWorth = 100.0 * Equity / NULLIF((SELECT MAX(CAST(Earlier.Equity AS decimal(18,6))) FROM FinancialCalculation AS Earlier
        WHERE Earlier.TaxId = @TaxId AND Earlier.VendorId = @VendorId AND Earlier.Interim = 0 AND Earlier.IsDeleted = 0
        AND YEAR(Earlier.FinancialYearEndDate) = YEAR(@date) - 2), 0) - 100,
    RevenueOverReceivables = 1.0 * Revenue / NULLIF(AccountsReceivableRetainage, 0),
    CostofRevToPayables = 1.0 * CostOfGoodSold / NULLIF(AccountsPayableRetainage, 0)" + WhereStatement;

        private const string FinancialScores = @"UPDATE FinancialCalculation SET
    NetWorthScore = (CASE WHEN CAST(RevenueToNWEquity AS decimal(18,6)) <= 0 THEN 0 WHEN CAST(RevenueToNWEquity AS decimal(18,6)) <= 10 THEN 2
            WHEN CAST(RevenueToNWEquity AS decimal(18,6)) <= 20 THEN 1 ELSE 0 END
        + CASE WHEN CAST(NetWorthtoBacklog AS decimal(18,6)) >= 0.1 THEN 2 WHEN CAST(NetWorthtoBacklog AS decimal(18,6)) >= 0.05 THEN 1 ELSE 0 END) / 2.0,
    WorkingCapitalScore = (CASE WHEN CAST(RevenueWorkingCaptial AS decimal(18,6)) <= 0 THEN 0 WHEN CAST(RevenueWorkingCaptial AS decimal(18,6)) <= 10 THEN 2
            WHEN CAST(RevenueWorkingCaptial AS decimal(18,6)) <= 20 THEN 1 ELSE 0 END
        + CASE WHEN CAST(UnderbillingWorkingCaptial AS decimal(18,6)) < 0 THEN 0 WHEN CAST(UnderbillingWorkingCaptial AS decimal(18,6)) <= 0.25 THEN 2
            WHEN CAST(UnderbillingWorkingCaptial AS decimal(18,6)) <= 0.5 THEN 1 ELSE 0 END) / 2.0,
    LeverageScore = (CASE WHEN CAST(DebtToEquity AS decimal(18,6)) < 0 THEN 0 WHEN CAST(DebtToEquity AS decimal(18,6)) <= 2 THEN 2
            WHEN CAST(DebtToEquity AS decimal(18,6)) <= 3 THEN 1 ELSE 0 END
        + CASE WHEN CAST(DebtToNetWorth AS decimal(18,6)) < 0 THEN 0 WHEN CAST(DebtToNetWorth AS decimal(18,6)) <= 2 THEN 2
            WHEN CAST(DebtToNetWorth AS decimal(18,6)) <= 3 THEN 1 ELSE 0 END) / 2.0,
    ProfitabilityScore = (CASE WHEN CAST(ReturnOnEquity AS decimal(18,6)) >= 15 THEN 2 WHEN CAST(ReturnOnEquity AS decimal(18,6)) >= 5 THEN 1 ELSE 0 END
        + CASE WHEN CAST(GrossProfit AS decimal(18,6)) >= 15 THEN 2 WHEN CAST(GrossProfit AS decimal(18,6)) >= 10 THEN 1 ELSE 0 END
        + CASE WHEN CAST(NetProfit AS decimal(18,6)) >= 5 THEN 2 WHEN CAST(NetProfit AS decimal(18,6)) >= 2 THEN 1 ELSE 0 END
        + CASE WHEN CAST(TwoYearChangeInNetWorth AS decimal(18,6)) >= 10 THEN 2 WHEN CAST(TwoYearChangeInNetWorth AS decimal(18,6)) >= 0 THEN 1 ELSE 0 END) / 4.0,
    OperationEfficiencyScore = (CASE WHEN CAST(RevenueOverReceivables AS decimal(18,6)) >= 6 THEN 2 WHEN CAST(RevenueOverReceivables AS decimal(18,6)) >= 4 THEN 1 ELSE 0 END
        + CASE WHEN CAST(CostofRevToPayables AS decimal(18,6)) >= 8 THEN 2 WHEN CAST(CostofRevToPayables AS decimal(18,6)) >= 6 THEN 1 ELSE 0 END) / 2.0" + WhereStatement;

        private const string FinancialGrade = @"UPDATE FinancialCalculation SET
    FinancialGrade = CASE WHEN CAST(NetWorthScore AS decimal(18,6)) + CAST(WorkingCapitalScore AS decimal(18,6)) + CAST(LeverageScore AS decimal(18,6))
            + CAST(ProfitabilityScore AS decimal(18,6)) + CAST(OperationEfficiencyScore AS decimal(18,6)) >= 8 THEN 'A'
        WHEN CAST(NetWorthScore AS decimal(18,6)) + CAST(WorkingCapitalScore AS decimal(18,6)) + CAST(LeverageScore AS decimal(18,6))
            + CAST(ProfitabilityScore AS decimal(18,6)) + CAST(OperationEfficiencyScore AS decimal(18,6)) >= 6 THEN 'B'
        WHEN CAST(NetWorthScore AS decimal(18,6)) + CAST(WorkingCapitalScore AS decimal(18,6)) + CAST(LeverageScore AS decimal(18,6))
            + CAST(ProfitabilityScore AS decimal(18,6)) + CAST(OperationEfficiencyScore AS decimal(18,6)) >= 4 THEN 'C'
        ELSE 'D' END" + WhereStatement;
    }
}
