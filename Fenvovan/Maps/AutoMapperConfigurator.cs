/*
 * Builds one AutoMapper configuration holding every entity-to-DTO map. Mapping a pair of types
 * that has no CreateMap here fails at run time. A DTO member that no source member matches keeps
 * its default unless a ForMember fills it.
 */
using AutoMapper;
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;

namespace Fenvovan.Maps
{
    /// <summary>
    /// One map for every entity the controllers hand back as a DTO. Members are matched by name, the
    /// entities' CreateUser and UpdatedUser also as the DTOs' CreatedBy and UpdatedBy; the few others whose
    /// names differ are mapped by hand.
    /// </summary>
    public static class AutoMapperConfigurator
    {
        public static MapperConfiguration Configure()
        {
            return new MapperConfiguration(cfg =>
            {
                cfg.ReplaceMemberName("CreateUser", "CreatedBy");
                cfg.ReplaceMemberName("UpdatedUser", "UpdatedBy");
                cfg.CreateMap<Files, FilesDTO>();
                cfg.CreateMap<Comments, CommentsDTO>();
                cfg.CreateMap<Experience, ExperienceDTO>();
                cfg.CreateMap<Financial, FinancialDTO>();
                // Interim is an int column, and only the value 1 gives true, so 0 and 2 both map
                // to false. The comparison is an expression, so it also works inside ProjectTo
                // queries.
                cfg.CreateMap<FinancialCalculation, FinancialCalculationDTO>()
                    .ForMember(d => d.IsInterim, o => o.MapFrom(s => s.Interim == 1));
                cfg.CreateMap<Loginfo, LoginfoDTO>();
                cfg.CreateMap<Organization, OrganizationDTO>();
                // Organization has two DTO shapes, and the destination type named in the call
                // picks which one is used.
                cfg.CreateMap<Organization, OrganizationDTO1>();
                cfg.CreateMap<Risk, RiskDTO>();
                cfg.CreateMap<Other, OtherDTO>();
                // The three TRIR upload columns feed DTO members whose names differ by more than
                // case, so matching by name cannot pair them.
                cfg.CreateMap<Safety, SafetyDTO>()
                    .ForMember(d => d.TriR_Info_LastYear, o => o.MapFrom(s => s.TRIR_LastYear_Upload))
                    .ForMember(d => d.triR_Info_TwoYears, o => o.MapFrom(s => s.TRIR_TwoYears_Upload))
                    .ForMember(d => d.triR_Info_ThreeYears, o => o.MapFrom(s => s.TRIR_ThreeYears_Upload));
                cfg.CreateMap<Personnel, PersonnelDTO>();
                cfg.CreateMap<Reference, ReferenceDTO>();
                cfg.CreateMap<Signature, SignatureDTO>();
                cfg.CreateMap<SafetyComment, SafetyCommentDTO>();
                cfg.CreateMap<SafetyCalculation, SafetyCalculationDTO>();
                cfg.CreateMap<Summary, SummaryDto>();
                cfg.CreateMap<InterimReview, InterimDTO>();
                cfg.CreateMap<Company, CompanyDTO>();
                cfg.CreateMap<Project, ProjectDTO>();
            });
        }
    }
}
