using System.ServiceModel;
using IDeployWCFServiceBase.ServiceDataContract;

namespace IDeployWCFServiceBase
{
    /// <summary>
    /// This is the WCF transfer interface defined for the connection with deployer.
    /// </summary>
    [ServiceContract]
    public interface IDeployerWCFServiceBase
    {
        /// <summary>
        /// This is the WCF interface to deploy new applications.
        /// </summary>
        /// <param name="oDeployerLoginRequest">The DeployerLoginRequest instance.</param>
        /// <returns>The DeployerLoginResponse instance.</returns>
        [OperationContract]
        DeployerLoginResponse DeployerLogin(DeployerLoginRequest oDeployerLoginRequest);

        /// <summary>
        /// This is the WCF interface to get the application file.
        /// </summary>
        /// <param name="oGetAppFileRequest">The GetAppFileRequest instance.</param>
        /// <returns>The GetAppFIleResponse instance.</returns>
        [OperationContract]
        GetAppFileResponse GetAppFile(GetAppFileRequest oGetAppFileRequest);

        /// <summary>
        /// This is the WCF interface to quit the deployer.
        /// </summary>
        /// <param name="oDeployerQuitRequest">The DeployerQuitRequest instance.</param>
        [OperationContract]
        void DeployerQuit(DeployerQuitRequest oDeployerQuitRequest);

        /// <summary>
        /// This is the WCF interface to upload the log file.
        /// </summary>
        /// <param name="oDeployerUploadLogRequest">The DeployerUploadLogRequest instance.</param>
        /// <returns>The DeployerUploadLogResponse instance.</returns>
        [OperationContract]
        DeployerUploadLogResponse DeployerUploadLog(DeployerUploadLogRequest oDeployerUploadLogRequest);
    }
}
